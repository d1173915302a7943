using System;
using System.Collections.Generic;
using NPOI.SS.UserModel;

namespace GARDENOR.MVC.Utility
{
    /// <summary>
    /// Excel区域
    /// </summary>
    public abstract class ExcelArea
    {
        /// <summary>
        /// 区域所在的Excel对像
        /// </summary>
        protected ExcelNpoiBase NpoiInstance { get; set; }
        /// <summary>
        /// 起始位置
        /// </summary>
        protected ExcelPostion Start { get; set; }
        /// <summary>
        /// 结束位置（包含）
        /// </summary>
        protected ExcelPostion End { get; set; }

        /// <summary>
        /// 设置区域内所有行的行高
        /// </summary>
        public ExcelArea SetAllRowHeight(int Height)
        {
            for (int r = Start.RowIndex; r <= End.RowIndex; r++)
            {
                NpoiInstance.GetRow(r).Height = (short)Height;
            }
            return this;
        }

        /// <summary>
        /// 设置区域内所有列的列宽
        /// </summary>
        public ExcelArea SetAllColumnWidth(int Width)
        {
            for (int c = Start.ColumnIndex; c <= End.ColumnIndex; c++)
            {
                NpoiInstance.Sheet.Base.SetColumnWidth(c, Width);
            }
            return this;
        }

        /// <summary>
        /// 设置区域内某列的对齐方式
        /// </summary>
        public ExcelArea SetColumnStyle(int ColumnIndex, HorizontalAlignment Alignment)
        {
            return ChangeColumn(ColumnIndex, cell => cell.SetStyle(Alignment));
        }

        /// <summary>
        /// 设置区域内某列为粗体
        /// </summary>
        public ExcelArea SetColumnBold(int ColumnIndex)
        {
            return ChangeColumn(ColumnIndex, cell => cell.SetBold());
        }

        /// <summary>
        /// 设置区域内某列的字体颜色
        /// </summary>
        public ExcelArea SetColumnStyle(int ColumnIndex, ExcelColor FontColor)
        {
            return ChangeColumn(ColumnIndex, cell => cell.SetStyle(FontColor));
        }

        /// <summary>
        /// Styles are shared by every cell of a fill, so the column first takes its own copy of each
        /// style it uses (with its own font), and the change is made once on each copy.
        /// </summary>
        private ExcelArea ChangeColumn(int ColumnIndex, Action<ExcelCell> Change)
        {
            if (ColumnIndex < Start.ColumnIndex || ColumnIndex > End.ColumnIndex) return this;
            // original style index -> row of the column cell that holds its copy
            var copies = new Dictionary<short, int>();
            for (int r = Start.RowIndex; r <= End.RowIndex; r++)
            {
                ExcelCell cell = NpoiInstance.GetCell(r, ColumnIndex);
                short index = cell.Cell.CellStyle.Index;
                if (copies.ContainsKey(index))
                {
                    cell.CopyStyle(copies[index], ColumnIndex);
                }
                else
                {
                    copies.Add(index, r);
                    Change(cell.CloneStyle(true));
                }
            }
            return this;
        }
    }

    /// <summary>
    /// NPOI区域
    /// </summary>
    internal class NpoiExcelArea : ExcelArea
    {
        /// <summary>
        /// 由Excel对像与起止位置构造区域
        /// </summary>
        public NpoiExcelArea(ExcelNpoiBase NpoiInstance, ExcelPostion Start, ExcelPostion End)
        {
            this.NpoiInstance = NpoiInstance;
            this.Start = Start;
            this.End = End;
        }
    }
}
