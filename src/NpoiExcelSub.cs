/*
 * Wraps one NPOI cell in chainable setters for values, styles, types, formulas and merges, each
 * returning the same wrapper. The typed SetValue converts the value by its declared type. For a
 * number format, it takes a style from the owner's cache, keyed by base style index and format,
 * and clones a new one only on a miss. Most style setters change the cell's current ICellStyle or
 * its font in place, so other cells sharing that style change too.
 */
using System;
using NPOI.SS.Util;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;

namespace GARDENOR.MVC.Utility
{
    /// <summary>
    /// 抽象一层单元格逻辑
    /// </summary>
    public abstract class ExcelCell
    {
        /// <summary>
        /// Raw sheet, set by NpoiExcelCell from the owner's current sheet when the wrapper is made.
        /// </summary>
        protected ISheet Sheet { get; set; }

        /// <summary>
        /// Owner object; it gives access to the shared style cache and the default style.
        /// </summary>
        protected ExcelNpoiBase NpoiInstance { get; set; }

        public ICell Cell { get; set; }

        /// <summary>
        /// Each read builds a new wrapper around the cell's current style.
        /// </summary>
        public ExcelCellStyle Style
        {
            get
            {
                return new NpoiExcelCellStyle(Sheet.Workbook, Sheet, this.Cell.CellStyle);
            }
        }

        #region 赋值处理
        public ExcelCell SetValue(bool value)
        {
            Cell.SetCellValue(value);
            return this;
        }

        public ExcelCell SetValue(DateTime value)
        {

            Cell.SetCellValue(value);
            return this;
        }
        public ExcelCell SetValue(double value)
        {

            Cell.SetCellValue(value);
            return this;
        }
        public ExcelCell SetValue(IRichTextString value)
        {
            Cell.SetCellValue(value);
            return this;
        }

        public ExcelCell SetValue(string value)
        {
            Cell.SetCellValue(value);
            return this;
        }

        public ExcelCell SetValue(object value, Type type, string format = null)
        {
            // Null or text-empty values are written as an empty string, and no format is applied.
            if (value == null || value.ToString() == "")
            {
                Cell.SetCellValue("");
                return this;
            }
            if (type == typeof(DateTime) || type == typeof(DateTime?))
            {
                // Dates without a format get "yyyy-MM-dd HH:mm", so they are not left as bare
                // serial numbers.
                if (string.IsNullOrEmpty(format)) format = "yyyy-MM-dd HH:mm";
                Cell.SetCellValue(CUtil.CDate(value));
            }
            else if (type == typeof(int) || type == typeof(int?))
            {
                Cell.SetCellValue(CUtil.CInt(value, 0));
            }
            else if (type == typeof(long) || type == typeof(long?))
            {
                Cell.SetCellValue(CUtil.CLong(value, 0L));
            }
            else if (type == typeof(float) || type == typeof(float?))
            {
                Cell.SetCellValue(CUtil.CFloat(value, 0f));
            }
            else if (type == typeof(double) || type == typeof(double?))
            {
                Cell.SetCellValue(CUtil.CDbl(value, 0d));
            }
            else if (type == typeof(String))
            {
                // Declared strings get the String cell type before the value, so numeric-looking
                // text stays text.
                Cell.SetCellType(CellType.String);
                Cell.SetCellValue(value.ToString());
            }
            else
            {
                // Types not listed are written as text, and any format given is ignored.
                format = "";
                Cell.SetCellValue(value.ToString());
            }
            if (!string.IsNullOrEmpty(format))
            {
                // The key pairs the current style index with the format; for example, style 5 and
                // "0.00" give "5-0.00". A hit reuses the cached style. A miss clones the current
                // style, sets its DataFormat and caches it.
                string key = Cell.CellStyle.Index + "-" + format;
                if (NpoiInstance.CellStyleFamilys.ContainsKey(key))
                {
                    Cell.CellStyle = NpoiInstance.CellStyleFamilys[key];
                }
                else
                {
                    // Cloning first keeps the format change off the shared base style. GetFormat
                    // returns the index for the format string, registering the string if it is
                    // new.
                    CloneStyle();
                    Cell.CellStyle.DataFormat = Cell.Sheet.Workbook.CreateDataFormat().GetFormat(format);
                    NpoiInstance.CellStyleFamilys.Add(key, Cell.CellStyle);
                }
            }
            return this;
        }
        #endregion

        #region 样式处理
        /// <summary>
        /// 调整单元格所在的列宽
        /// </summary>
        /// <param name="Width"></param>
        /// <returns></returns>
        public ExcelCell SetWidth(int Width)
        {
            // The width applies to the whole column, in NPOI width units.
            Sheet.SetColumnWidth(Cell.ColumnIndex, Width);
            return this;
        }

        /// <summary>
        /// 调整单元格所在行的行高
        /// </summary>
        /// <param name="Height"></param>
        /// <returns></returns>
        public ExcelCell SetHeight(int Height)
        {
            // Height is cast to short, so values above 32767 wrap.
            Cell.Row.Height = (short)Height;
            return this;
        }


        public ExcelCell CloneStyle(int RowIndex, int ColumnIndex, bool CloneStyleFont = true)
        {
            // The style comes from ExcelCellStyle.CloneStyle for the given position; the
            // parameterless overload below passes this cell's own position.
            Cell.CellStyle = ExcelCellStyle.CloneStyle(Sheet, RowIndex, ColumnIndex, CloneStyleFont);
            return this;
        }
        public ExcelCell CloneStyle(bool CloneStyleFont = true)
        {
            Cell.CellStyle = ExcelCellStyle.CloneStyle(Sheet, Cell.RowIndex, Cell.ColumnIndex, CloneStyleFont);
            return this;
        }

        public ExcelCell CopyStyle(int targetRowIndex, int targetColumnIndex)
        {
            // Assigns the source cell's style object itself, not a copy, so later changes to it
            // affect both cells. A missing row or cell leaves this cell unchanged.
            IRow sourceRow = Sheet.GetRow(targetRowIndex);
            if (sourceRow != null)
            {
                ICell sourceCell = sourceRow.GetCell(targetColumnIndex);
                if (sourceCell != null)
                {
                    Cell.CellStyle = sourceCell.CellStyle;
                }
            }
            return this;
        }

        public ExcelCell ClearStyle()
        {
            // Gives the cell a brand-new style, so each call adds one style to the workbook.
            Cell.CellStyle = Sheet.Workbook.CreateCellStyle();
            return this;
        }

        public ExcelCell SetStyle(ICellStyle SetCellStyle)
        {
            Cell.CellStyle = SetCellStyle;
            return this;
        }
        public ExcelCell SetStyle(ExcelCellStyle excelCellStyle)
        {
            Cell.CellStyle = excelCellStyle.Base;
            return this;
        }
        public ExcelCell SetStyle(HorizontalAlignment Alignment)
        {
            // Changes the current style object in place, so every cell sharing it, such as cells
            // created with the default style, changes too.
            Cell.CellStyle.Alignment = Alignment;
            return this;
        }
        public ExcelCell SetStyle(VerticalAlignment VAlignment)
        {
            Cell.CellStyle.VerticalAlignment = VAlignment;
            return this;
        }
        public ExcelCell SetStyle(ExcelColor FontColor)
        {
            IFont font = Cell.CellStyle.GetFont(Sheet.Workbook);
            font.Color = FontColor.Value;
            return this;
        }
        public ExcelCell SetStyle(string FontName, int FontSize, bool IsItalic)
        {
            // Edits the style's font directly, with the same sharing effect as the setters above.
            IFont font = Cell.CellStyle.GetFont(Sheet.Workbook);
            font.FontName = FontName;
            font.FontHeightInPoints = (short)FontSize;
            font.IsItalic = IsItalic;
            return this;
        }
        public ExcelCell SetBold(bool IsBold = true)
        {
            IFont font = Cell.CellStyle.GetFont(Sheet.Workbook);
            // The font is shared by the style, so every cell using that style changes.
            font.Boldweight = IsBold ? (short)FontBoldWeight.Bold : (short)FontBoldWeight.Normal;
            return this;
        }

        public ExcelCell SetBorder(ExcelColor borderColor, ExcelColor backgroundColor, BorderStyle borderStyle = BorderStyle.Thin)
        {
            ExcelCellStyle.SetBorder(Cell.CellStyle, borderColor, backgroundColor, borderStyle);
            return this;
        }

        public ExcelCell SetToDefaultCellStyle()
        {
            // Cells that GetCell creates later start with this cell's style.
            NpoiInstance.DefaultCellStyle = new NpoiExcelCellStyle(Sheet.Workbook, Sheet, Cell.CellStyle);
            return this;
        }
        #endregion
        #region 类型与公式处理
        public ExcelCell SetCellFormula(string Formula)
        {
            Cell.SetCellFormula(Formula);
            // The Formula type is set after the formula text.
            Cell.SetCellType(CellType.Formula);
            return this;
        }

        public ExcelCell SetCellType(CellType type)
        {
            Cell.SetCellType(type);
            return this;
        }

        public ExcelCell SetCellType(Type type)
        {
            CellType cellType;
            // All listed numeric types and DateTime map to Numeric; anything else maps to String.
            if (type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(double) || type == typeof(float)
                    || type == typeof(int?) || type == typeof(long?) || type == typeof(short?) || type == typeof(double?) || type == typeof(float?))
            {
                cellType = CellType.Numeric;
            }
            else if (type == typeof(DateTime) || type == typeof(DateTime?))
            {
                cellType = CellType.Numeric;
            }
            else
            {
                cellType = CellType.String;
            }
            Cell.SetCellType(cellType);
            return this;
        }
        #endregion

        #region 合并
        public ExcelCell MergedTo(int RowIndex, int ColumnIndex)
        {
            // Each axis steps toward the target. For example, from (3, 2) to (1, 2) the row step
            // is -1 and rows 3, 2 and 1 are visited, because multiplying both sides by the step
            // flips the bound check.
            int rowstep = (Cell.RowIndex <= RowIndex) ? 1 : -1;
            int colstep = (Cell.ColumnIndex <= ColumnIndex) ? 1 : -1;
            for (int r = Cell.RowIndex; r * rowstep <= RowIndex * rowstep; r += rowstep)
            {
                for (int c = Cell.ColumnIndex; c * colstep <= ColumnIndex * colstep; c += colstep)
                {
                    if (!(r == Cell.RowIndex && c == Cell.ColumnIndex))
                    {
                        IRow row = Sheet.GetRow(r);
                        if (row == null)
                        {
                            row = Sheet.CreateRow(r);
                        }
                        ICell cell = row.GetCell(c);
                        if (cell == null)
                        {
                            cell = row.CreateCell(c);
                        }
                        // Every cell in the rectangle except this one gets this cell's style, so
                        // the borders and fill of the merged region match.
                        cell.CellStyle = Cell.CellStyle;
                    }

                }
            }
            // CellRangeAddress takes the corners in first/last order, whichever side the target is on.
            Sheet.AddMergedRegion(new CellRangeAddress(Math.Min(Cell.RowIndex, RowIndex), Math.Max(Cell.RowIndex, RowIndex), Math.Min(Cell.ColumnIndex, ColumnIndex), Math.Max(Cell.ColumnIndex, ColumnIndex)));
            return this;
        }
        #endregion
    }

    /// <summary>
    /// 抽象一层单元格逻辑实现
    /// </summary>
    internal class NpoiExcelCell:ExcelCell
    {
        public NpoiExcelCell(ExcelNpoiBase NpoiInstance, ICell Cell)
        {
            this.NpoiInstance = NpoiInstance;
            // The sheet is fixed when the wrapper is built, so switching the owner's sheet later
            // does not move this cell.
            this.Sheet = NpoiInstance.Sheet.Base;
            this.Cell = Cell;
        }
    }
}
