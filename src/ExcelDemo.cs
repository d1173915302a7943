/*
 * Builds a four-row sample DataTable of student scores and writes it through ExcelNpoiUtil to
 * exercise the helper. It covers a transposed data fill, styling by clone and by copy, a
 * before-and-after dump of one cell's style properties, an automatic fill with column styles,
 * merges, numbers and a formula, a list of style indexes, and a sheet showing every border style
 * and colour. All sections go through one ExcelNpoiUtil, which Sheet.Set switches to a new or
 * existing sheet before each section, and the finished workbook is passed to Download.
 */
using System;
using System.Data;
using System.Reflection;
using NPOI.SS.UserModel;

namespace GARDENOR.MVC.Utility
{
    /// <summary>
    /// Excel功能演示
    /// </summary>
    /// <remarks>
    /// 说明：单元格样式有限，再创建一个新的单元格样式是需要注意。如果样式数量过多，可以创建多个工作薄。
    /// </remarks>
    public class ExcelDemo
    {
        /// <summary>
        /// Version is passed to ExcelNpoiUtil to pick the workbook format, and ExcelPath is the
        /// target given to Download.
        /// </summary>
        public static void Demo(ExcelVersion Version,string ExcelPath)
        {
            DataTable dtData = new DataTable();
            dtData.Columns.Add("学号", typeof(string));
            dtData.Columns.Add("姓名", typeof(string));
            dtData.Columns.Add("性别", typeof(string));
            dtData.Columns.Add("考试时间", typeof(DateTime));
            dtData.Columns.Add("考试成绩", typeof(float));
            dtData.Columns.Add("是否合格", typeof(bool));
            dtData.Rows.Add(new object[] { 151201, "张三", "男", new DateTime(2015, 7, 4), 90, true });
            dtData.Rows.Add(new object[] { 151202, "李四", "女", new DateTime(2015, 7, 4), 86, true });
            dtData.Rows.Add(new object[] { 151203, "王五", "男", new DateTime(2015, 7, 8), 77, true });
            dtData.Rows.Add(new object[] { 151204, "赵六", "男", new DateTime(2015, 7, 4), 59, false });
            //----------------第一个表--------------------------------
            ExcelNpoiUtil excelHelper = new ExcelNpoiUtil(Version, "一年级二班成绩(转置)"); 
            excelHelper.FillDataTable(dtData, 0, 0, true);
            excelHelper.SetColumnWidth(0, 3, 4200);            
            //单元格样式是有限的。
            var F7Style= excelHelper.GetCell(6, 5).CloneStyle(true).SetValue("测试边框、单元格大小。并公布单元格的CellStyle对像。字为红色。").SetWidth(4000).SetHeight(1200).SetBold(true).SetBorder(ExcelColor.RED, ExcelColor.PALE_BLUE, BorderStyle.MediumDashDot).SetStyle(ExcelColor.RED).Style;
            // The chain ends by returning the cell's style wrapper, so these two lines change its
            // Base directly, dropping only the bottom border and turning on text wrap.
            F7Style.Base.BorderBottom = BorderStyle.None;
            F7Style.Base.WrapText=true;
            //加载样式
            var BaseStyle = excelHelper.GetCell(6, 5).Cell.CellStyle;
            // Reflection lists every public property of the runtime style type so that each name
            // and value can be written out as a two-column table.
            var BaseStyleProperties = BaseStyle.GetType().GetProperties();
            int RowIndex = 11;
            excelHelper.GetCell(RowIndex, 0).SetValue("开始时E7样式值如下：").CloneStyle(6, 5, true).SetBold();
            RowIndex++;
            foreach (PropertyInfo item in BaseStyleProperties)
            {
                excelHelper.GetCell(RowIndex, 0).SetValue(item.Name);
                // If a property throws when read, or returns null so that ToString fails, column 1
                // stays blank. The name is still written and the row still advances.
                try
                {
                    excelHelper.GetCell(RowIndex, 1).SetValue(item.GetValue(BaseStyle, null).ToString());//注意这儿返回的是Object
                }
                catch { }
                RowIndex++;
            }
            //--------------测试样式修改---------------------
            excelHelper.GetCell(7, 8).CloneStyle(6, 5, true).SetValue("克隆样式F7。");
            excelHelper.GetCell(9, 8).CopyStyle(6, 5).SetValue("复制样式F7。");
            excelHelper.GetCell(11, 8).CopyStyle(6, 5).SetValue("复制样式F7，并修改边框背景色。").SetBorder(ExcelColor.BLUE, ExcelColor.YELLOW, BorderStyle.Thick).SetHeight(800);
            BaseStyle = excelHelper.GetCell(6, 5).Cell.CellStyle;
            BaseStyleProperties = BaseStyle.GetType().GetProperties();
            // Leaves one blank row between the two property lists.
            RowIndex += 2;
            excelHelper.GetCell(RowIndex, 0).SetValue("之后时E7样式值如下：").CloneStyle(6, 5, true).SetHeight(1000).SetBold();
            RowIndex++;
            foreach (PropertyInfo item in BaseStyleProperties)
            {
                excelHelper.GetCell(RowIndex, 0).SetValue(item.Name);
                try
                {
                    excelHelper.GetCell(RowIndex, 1).SetValue(item.GetValue(BaseStyle, null).ToString());//注意这儿返回的是Object
                }
                catch { }
                RowIndex++;
            }
            //准备下一个工作薄
            excelHelper.Sheet.Set("一年级二班成绩",  true);
            //--------------使用自动样式-----------------------
            excelHelper.AutoFill(dtData);
            excelHelper.SetColumnWidth(3, 4500);
            excelHelper.FillDataArea.SetColumnStyle(4, HorizontalAlignment.Right).SetColumnBold(4).SetColumnStyle(4,ExcelColor.RED);
            // The text at row 7, column 1 is merged across to row 9, column 2, a block of three
            // rows by two columns.
            excelHelper.GetCell(7, 1).SetValue("合并它").MergedTo(9,2);
            excelHelper.GetCell(10, 0).SetCellType(CellType.Numeric).SetValue(1d).CloneStyle(true).SetStyle(ExcelColor.RED).SetStyle(HorizontalAlignment.Right);//数字型
            excelHelper.GetCell(10, 1).SetCellType(CellType.Numeric).SetValue(1.5);//数字型
            // A11 and B11 are the cells at row 10, columns 0 and 1, so the formula adds 1 and 1.5
            // and shows 2.5 once evaluated.
            excelHelper.GetCell(10, 2).SetCellType(CellType.Numeric).SetCellFormula("SUM(A11:B11)").CloneStyle(true).SetStyle(ExcelColor.BLUE).SetStyle(HorizontalAlignment.Right).SetBold();//数字型带公式
            excelHelper.GetCell(11, 1).SetValue("打印时间").CloneStyle(true).SetStyle(HorizontalAlignment.Right).SetStyle(VerticalAlignment.Top);
            // Writes the current time left aligned, merged from column 2 to column 4 of row 11, in
            // a SimHei font.
            excelHelper.GetCell(11, 2).CloneStyle(true).SetValue(DateTime.Now, typeof(DateTime), null).SetStyle(HorizontalAlignment.Left)
                                .MergedTo(11,4).SetHeight(500).SetStyle("SimHei",19,true);//合并5-1个单元格
             //--------------测试单元格样式个数-----------------------
            excelHelper.GetCell(14, 3).ClearStyle().SetToDefaultCellStyle().SetValue("样式D2的ID：" + excelHelper.GetCell(1, 3).Cell.CellStyle.Index);
            excelHelper.GetCell(15, 3).SetValue("样式D3的ID：" + excelHelper.GetCell(2, 3).Cell.CellStyle.Index);
            excelHelper.GetCell(16, 3).SetValue("样式D4的ID：" + excelHelper.GetCell(3, 3).Cell.CellStyle.Index);
            excelHelper.GetCell(17, 3).SetValue("样式D5的ID：" + excelHelper.GetCell(4, 3).Cell.CellStyle.Index);
            excelHelper.GetCell(19, 3).SetValue("样式E2的ID：" + excelHelper.GetCell(1, 4).Cell.CellStyle.Index);
            excelHelper.GetCell(20, 3).SetValue("样式E5的ID：" + excelHelper.GetCell(4, 4).Cell.CellStyle.Index);
            excelHelper.GetCell(21, 3).SetValue("样式C2的ID：" + excelHelper.GetCell(1, 2).Cell.CellStyle.Index);
            excelHelper.GetCell(22, 3).SetValue("样式F2的ID：" + excelHelper.GetCell(1, 5).Cell.CellStyle.Index);
            excelHelper.GetCell(23, 3).SetValue("样式F5的ID：" + excelHelper.GetCell(4, 5).Cell.CellStyle.Index);
            //------------------第二个表格------------------------
            excelHelper.Sheet.Set("颜色与边框", true);
            //测试边框样式
            //创建边框样式变化
            RowIndex = 1;
            // Writes one bordered cell for each BorderStyle value, on every second row, each
            // labelled with the value's name.
            foreach (BorderStyle borderStyle in Enum.GetValues(typeof(BorderStyle)))
            {
                excelHelper.GetCell(RowIndex,2).CloneStyle(true).SetBorder(ExcelColor.BLUE,ExcelColor.WHITE,borderStyle)
                    //单元格命名
                    .SetValue(borderStyle.ToString());
                RowIndex += 2;//一行字，一行空
            }
            excelHelper.SetColumnWidth(2, 3, 6000);
            //创建颜色样式变化
            var Colors = typeof(ExcelColor).GetProperties();
            foreach(PropertyInfo ExColor in Colors)
            {
                // Each public property of ExcelColor is read as a static value. On each colour
                // row, column 2 shows the colour as a fill, column 3 gives its name in black and
                // column 4 gives the name in that colour.
                excelHelper.GetCell(RowIndex, 2).CloneStyle(true).SetBorder(ExcelColor.NoChange, (ExcelColor)ExColor.GetValue(null, null), BorderStyle.None).SetValue("");
                excelHelper.GetCell(RowIndex, 3).CloneStyle(true).SetValue(ExColor.Name).SetStyle(ExcelColor.BLACK);
                excelHelper.GetCell(RowIndex, 4).CloneStyle(true).SetValue(ExColor.Name).SetStyle((ExcelColor)ExColor.GetValue(null, null));
                RowIndex++;
            }
            excelHelper.Download(ExcelPath,Util.GetFileName(ExcelPath,"未命名.gif"),false);
        }
    }
}
