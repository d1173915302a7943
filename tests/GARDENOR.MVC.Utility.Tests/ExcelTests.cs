/*
 * Tests the Excel export and import helpers in two ways. Some tests fetch workbooks produced by
 * handlers on the test host and read them back with NPOI. Others build a workbook in process with
 * ExcelNpoiUtil, save or read it, and check cells, merges, styles and fonts. Temp gives each saved
 * file a fresh name in the temp folder, and Row renders a sheet row as the text Excel would show,
 * so numbers and dates are compared as formatted strings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace GARDENOR.MVC.Utility.Tests
{
    public class ExcelTests
    {
        public class Item
        {
            public string Name { get; set; }
            public double Price { get; set; }
            public int Count { get; set; }
        }

        static string Temp(string ext) => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ext);

        /// <summary>
        /// Only cells that exist in the row are listed, so an absent cell is skipped rather than
        /// shown as blank.
        /// </summary>
        static string[] Row(ISheet sheet, int index) =>
            sheet.GetRow(index).Cells.Select(c => new DataFormatter().FormatCellValue(c)).ToArray();

        [Fact]
        public void ExportExcelOfDataTableDownloadsLabelsAndFormattedValues()
        {
            var plain = Host.Workbook("Excel.ashx?job=table&file=plain.xlsx").GetSheet("plain");
            Assert.Equal(new[] { "Name", "Points", "Day" }, Row(plain, 0));
            // Because displayed text is compared, this checks both the values and the number
            // format the export gave the date column.
            Assert.Equal(new[] { "n1", "10", "2024-01-01 00:00" }, Row(plain, 1));
            Assert.Equal(new[] { "n2", "20", "2024-01-02 00:00" }, Row(plain, 2));

            var labelled = Host.Workbook("Excel.ashx?job=labels&file=labelled.xls").GetSheetAt(0);
            // Labels given for the first two fields replace their names, while the third keeps its
            // field name "Day".
            Assert.Equal(new[] { "姓名", "分数", "Day" }, Row(labelled, 0));
        }

        [Fact]
        public void ExportExcelOfListWritesChosenFieldsInOrderWithFormats()
        {
            var sheet = Host.Workbook("Excel.ashx?job=list&file=list.xlsx").GetSheetAt(0);
            Assert.Equal(new[] { "日期", "姓名" }, Row(sheet, 0));
            // Row 2 holds the second item, with the date first and shown as a date only, in the
            // field order the handler chose.
            Assert.Equal(new[] { "2024-01-02", "n2" }, Row(sheet, 2));
        }

        [Fact]
        public void ExportPagesExcelWritesOneSheetPerPage()
        {
            foreach (var job in new[] { "pages", "pagestable" })
            {
                var workbook = Host.Workbook("Excel.ashx?job=" + job + "&file=Name.xlsx");
                // The expected names are the base "Name" followed by "Name1" and "Name2".
                Assert.Equal(new[] { "Name", "Name1", "Name2" }, Enumerable.Range(0, workbook.NumberOfSheets).Select(workbook.GetSheetName));
                // LastRowNum is zero-based, so 2 means a header plus two data rows: five items at
                // two per page give pages of 2, 2 and 1, which is why the third sheet starts with
                // "n5".
                Assert.Equal(new[] { 2, 2, 1 }, Enumerable.Range(0, 3).Select(i => workbook.GetSheetAt(i).LastRowNum));
                Assert.Equal(new[] { "n5" }, Row(workbook.GetSheet("Name2"), 1).Take(1));
            }
        }

        [Fact]
        public void LoadGraphExcelDataFillsTheNamedSheetOnly()
        {
            var rows = Host.Workbook("Excel.ashx?job=rows&file=rows.xlsx");
            // The workbook's "Chart" sheet must still hold "keep", showing that only the "Data"
            // sheet is written.
            Assert.Equal("keep", rows.GetSheet("Chart").GetRow(0).GetCell(0).StringCellValue);
            Assert.Equal(new[] { "n1", "10", "2024-01-01 00:00" }, Row(rows.GetSheet("Data"), 1));
            Assert.Equal("n2", rows.GetSheet("Data").GetRow(2).GetCell(1).StringCellValue);

            var column = Host.Workbook("Excel.ashx?job=column&file=column.xlsx").GetSheet("Data");
            // In the column job each record fills a column instead of a row: names run across row
            // 1 and points across row 2.
            Assert.Equal(new[] { "n1", "n2" }, Row(column, 1));
            Assert.Equal(new[] { "10", "20" }, Row(column, 2));
        }

        [Fact]
        public void WorkbookBuiltCellByCellIsSaved()
        {
            var excel = new ExcelNpoiUtil(ExcelVersion.V2007, "Built");
            // Merging from A1 to row 0, column 2 gives A1:C1.
            excel.GetCell(0, 0).SetValue("Title").MergedTo(0, 2);
            // The merge starts at row 6, column 2 (C7) and goes back to row 5, column 0 (A6), yet
            // is expected as A6:C7, so the region is ordered whatever corner it starts from.
            excel.GetCell(6, 2).SetValue("Back").MergedTo(5, 0);
            excel.GetCell(1, 0).SetValue(1d);
            excel.GetCell(1, 1).SetValue(1.5);
            excel.GetCell(1, 2).SetCellFormula("SUM(A2:B2)");
            // The list fills from row 3, column 0, with Name, Price and Count in that order and no
            // header row, as rows 3 and 4 show.
            excel.FillListData(new List<Item> { new Item { Name = "a", Price = 2.5, Count = 3 }, new Item { Name = "b", Price = 4, Count = 1 } }, 3, 0);
            // The chained calls all act on the fill's area and touch only its column 1.
            excel.FillDataArea.SetColumnStyle(1, HorizontalAlignment.Right).SetColumnBold(1).SetColumnStyle(1, ExcelColor.RED);
            string path = Temp(".xlsx");
            excel.SaveAs(path);

            ISheet sheet;
            using (var fs = File.OpenRead(path)) sheet = new XSSFWorkbook(fs).GetSheet("Built");
            Assert.Equal("A1:C1", sheet.GetMergedRegion(0).FormatAsString());
            Assert.Equal("A6:C7", sheet.GetMergedRegion(1).FormatAsString());
            Assert.Equal("SUM(A2:B2)", sheet.GetRow(1).GetCell(2).CellFormula);
            Assert.Equal(new[] { "a", "2.5", "3" }, Row(sheet, 3));
            Assert.Equal(new[] { "b", "4", "1" }, Row(sheet, 4));
            // B2 was written before the fill and lies outside it, so its alignment must stay
            // untouched by the column changes.
            Assert.NotEqual(HorizontalAlignment.Right, sheet.GetRow(1).GetCell(1).CellStyle.Alignment);
            foreach (int r in new[] { 3, 4 })
            {
                var row = sheet.GetRow(r);
                foreach (int c in new[] { 0, 1, 2 })
                {
                    var style = row.GetCell(c).CellStyle;
                    var font = style.GetFont(sheet.Workbook);
                    // Only column 1 may be right-aligned, bold and red; columns 0 and 2 of the
                    // same rows must keep their own style and font.
                    Assert.Equal(c == 1, style.Alignment == HorizontalAlignment.Right);
                    Assert.Equal(c == 1, font.IsBold);
                    Assert.Equal(c == 1, font.Color == ExcelColor.RED.Value);
                }
            }
        }

        [Fact]
        public void CellStyleSetsItsFontAndCopiesOnlyFromAnExistingCell()
        {
            var excel = new ExcelNpoiUtil(ExcelVersion.V2007, "S");
            var cell = excel.GetCell(0, 0).ClearStyle();
            cell.Style.SetFont(ExcelColor.RED.Value, 12, "Arial", FontBoldWeight.Bold);
            var font = cell.Cell.CellStyle.GetFont(excel.Sheet.Workbook);
            // FontHeightInPoints is widened to double so the tuple can be compared with 12d.
            Assert.Equal((ExcelColor.RED.Value, 12d, "Arial", true), (font.Color, (double)font.FontHeightInPoints, font.FontName, font.IsBold));

            var style = excel.DefaultCellStyle;
            // Copying from row 0, column 1, a cell never created, must fail; copying from A1,
            // which exists, succeeds and takes A1's style index.
            style.Copy(0, 1);
            Assert.False(style.OperationStatus);
            style.Copy(0, 0);
            Assert.True(style.OperationStatus);
            Assert.Equal(cell.Cell.CellStyle.Index, style.Base.Index);
        }

        [Fact]
        public void AutoFillWritesTheHeaderThroughCreateDefaultTableHeader()
        {
            var excel = new ExcelNpoiUtil(ExcelVersion.V2003, "S");
            // The callback stands in for the header AutoFill writes, so row 0 holds "custom" and
            // the data starts at row 1.
            excel.CreateDefaultTableHeader = sender => sender.GetCell(0, 0).SetValue("custom");
            excel.AutoFill(new List<Item> { new Item { Name = "a" } });
            Assert.Equal("custom", excel.GetCell(0, 0).Cell.StringCellValue);
            Assert.Equal("a", excel.GetCell(1, 0).Cell.StringCellValue);
        }

        [Fact]
        public void DemoWorkbookOpensWithItsThreeSheets()
        {
            foreach (var file in new[] { "demo.xlsx", "demo.xls" })
            {
                var workbook = Host.Workbook("Excel.ashx?job=demo&file=" + file);
                // Both the .xlsx and the .xls download must contain the same three sheets in this
                // order.
                Assert.Equal(new[] { "一年级二班成绩(转置)", "一年级二班成绩", "颜色与边框" },
                    Enumerable.Range(0, workbook.NumberOfSheets).Select(workbook.GetSheetName));
            }
        }

        /// <summary>
        /// Writes a two-column sheet "S" with a text header, numeric quantities and a gap at row 2,
        /// then saves it under a fresh temp name.
        /// </summary>
        static string Sheet(IWorkbook workbook, string ext)
        {
            var sheet = workbook.CreateSheet("S");
            string[][] rows = { new[] { "Name", "Qty" }, new[] { "a", "1" }, null, new[] { "b", "2" } };
            for (int r = 0; r < rows.Length; r++)
            {
                if (rows[r] == null) continue;
                var row = sheet.CreateRow(r);
                row.CreateCell(0).SetCellValue(rows[r][0]);
                // Only the header is text; data quantities are written as numbers.
                if (r == 0) row.CreateCell(1).SetCellValue(rows[r][1]);
                else row.CreateCell(1).SetCellValue(double.Parse(rows[r][1]));
            }
            // row 2 is missing; reading stops there, before row 3
            string path = Temp(ext);
            using (var fs = File.Create(path)) workbook.Write(fs);
            return path;
        }

        [Fact]
        public void ExcelToDataTableReadsUntilTheFirstMissingRow()
        {
            foreach (var path in new[] { Sheet(new XSSFWorkbook(), ".xlsx"), Sheet(new HSSFWorkbook(), ".xls") })
            {
                var table = ExcelNpoiUtil.ExcelToDataTable(path);
                Assert.Equal(new[] { "Name", "Qty" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
                Assert.Single(table.Rows);
                // ItemArray holds strings, so the numeric quantity 1 is read back as "1".
                Assert.Equal(new object[] { "a", "1" }, table.Rows[0].ItemArray);

                // Opening the same file with the path constructor must expose sheet "S" and its
                // header cell.
                var opened = new ExcelNpoiUtil(path);
                Assert.Equal("S", opened.Sheet.SheetName);
                Assert.Equal("Name", opened.GetCell(0, 0).Cell.StringCellValue);
            }
        }

        [Fact]
        public void ExcelToDataTableKeepsEachValueUnderItsHeaderAndSkipsABlankFirstCell()
        {
            var workbook = new XSSFWorkbook();
            var sheet = workbook.CreateSheet("S");
            var header = sheet.CreateRow(0);
            header.CreateCell(0).SetCellValue("A");
            header.CreateCell(2).SetCellValue("C");
            sheet.CreateRow(1).CreateCell(1).SetCellValue("only B");
            var full = sheet.CreateRow(2);
            full.CreateCell(0).SetCellValue("a");
            full.CreateCell(2).SetCellValue("c");
            full.CreateCell(3).SetCellValue("past the header");
            string path = Temp(".xlsx");
            using (var fs = File.Create(path)) workbook.Write(fs);

            var table = ExcelNpoiUtil.ExcelToDataTable(path);
            // Header cell B1 is absent, so that column gets DataTable's default name "Column1"; D3
            // lies past the header's last cell and is dropped.
            Assert.Equal(new[] { "A", "Column1", "C" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // Row 1 has no first cell and is skipped, which leaves only row 2.
            Assert.Single(table.Rows);
            // Cell B3 was never created, so its value is DBNull.
            Assert.Equal(new object[] { "a", DBNull.Value, "c" }, table.Rows[0].ItemArray);
        }

        [Fact]
        public void SetValueWritesNumbersDatesAndText()
        {
            var excel = new ExcelNpoiUtil(ExcelVersion.V2007, "S");
            var day = new DateTime(2024, 3, 5, 6, 7, 0);
            // Each case holds a value, a declared type, a format and the expected result. Numbers
            // are stored as numeric cells. DateTime uses the given format, or shows as "2024-03-05
            // 06:07" when none is given. A bool with a numeric format stays the text "True". Null
            // or empty values give an empty string cell.
            object[][] cases =
            {
                new object[] { 7, typeof(int), null, 7d },
                new object[] { 8L, typeof(long), null, 8d },
                new object[] { 1.5f, typeof(float), null, 1.5d },
                new object[] { 2.25, typeof(double), null, 2.25d },
                new object[] { day, typeof(DateTime), "yyyy/MM/dd", "2024/03/05" },
                new object[] { day, typeof(DateTime?), null, "2024-03-05 06:07" },
                new object[] { true, typeof(bool), "0.00", "True" },
                new object[] { null, typeof(int), null, "" },
                new object[] { "", typeof(DateTime), null, "" },
            };
            for (int i = 0; i < cases.Length; i++)
            {
                var cell = excel.GetCell(i, 0).SetValue(cases[i][0], (Type)cases[i][1], (string)cases[i][2]).Cell;
                // Doubles are checked as numeric cell values, dates by their formatted display
                // text, and everything else as a string cell.
                if (cases[i][3] is double number)
                    Assert.Equal(number, cell.NumericCellValue);
                else if (cases[i][0] is DateTime)
                    Assert.Equal((string)cases[i][3], new DataFormatter().FormatCellValue(cell));
                else
                    Assert.Equal((string)cases[i][3], cell.StringCellValue);
            }
        }
    }
}
