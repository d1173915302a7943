/*
 * Builds and reads Excel workbooks through NPOI using three layered classes. ExcelNpoiBase owns
 * the workbook, the current sheet, the default style and a style cache shared with cell wrappers,
 * and it hands out cells. ExcelNpoiDataDeal writes a DataTable or an object list from a start
 * cell, builds Header from columns or properties when it is empty, and records the filled area.
 * ExcelNpoiUtil adds a row-0 header that is written after the data, static exports that save the
 * workbook and stream it to the current HTTP response, and a reader that turns a sheet into a
 * DataTable. Exports run in this order: construct, set Header, fill, write the header, then
 * Download.
 */
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Web;

namespace GARDENOR.MVC.Utility
{

    #region Excel表格定义

    /// <summary>
    /// 帮助类
    /// </summary>
    public abstract class ExcelNpoiBase
    {
        /// <summary>
        /// The NPOI workbook behind every sheet, style and cell. SaveAs sets it to null, so this
        /// object cannot write again after saving.
        /// </summary>
        protected IWorkbook workbook { get; set; }

        /// <summary>
        /// Cache of styles keyed by "base style index-format". ExcelCell.SetValue fills it, so
        /// cells with the same base style and number format share one cloned style instead of
        /// adding a new style per cell.
        /// </summary>
        internal Dictionary<string, ICellStyle> CellStyleFamilys { get; set; }

        /// <summary>
        /// Raw NPOI sheet of the current Sheet wrapper. It is read on each use, so it follows
        /// whatever sheet Sheet points to at that moment.
        /// </summary>
        private ISheet _sheet
        {
            get { return this.Sheet.Base; }
        }

        /// <summary>
        /// Raw style behind DefaultCellStyle. GetCell gives it to each cell it creates, and
        /// ExcelCell.SetToDefaultCellStyle can replace it.
        /// </summary>
        private ICellStyle _defaultCellStyle
        {
            get { return this.DefaultCellStyle.Base; }
        }
        public ExcelSheet Sheet { get; set; }

        public ExcelCellStyle DefaultCellStyle { get; set; }

        public ExcelArea AreaManager { get; set; }

        #region 构造函数

        /// <summary>
        /// Creates an empty workbook: XSSF (.xlsx) for V2007 and HSSF (.xls) for any other version.
        /// It then builds a named sheet, the default style wrapper and an area at (0, 0).
        /// </summary>
        public ExcelNpoiBase(ExcelVersion version, string SheetName)
        {
            if (version == ExcelVersion.V2007)
            {
                workbook = new XSSFWorkbook();
            }
            else
            {
                workbook = new HSSFWorkbook();
            }
            this.Sheet = new NpoiExcelSheet(workbook, SheetName, true);
            this.DefaultCellStyle = new NpoiExcelCellStyle(workbook, _sheet, null);
            this.AreaManager = new NpoiExcelArea(this, new ExcelPostion(0, 0), new ExcelPostion(0, 0));
            CellStyleFamilys = new Dictionary<string, ICellStyle>();
        }

        public ExcelNpoiBase(string NormlFilePath)
        {
            // The extension picks the reader: "xls" loads as HSSF and "xlsx" as XSSF. The stream
            // closes at the end of the using block, after the workbook has read it.
            string extName = Util.GetExtName(NormlFilePath, "gif").ToLower();
            using (FileStream fs = new FileStream(NormlFilePath, FileMode.Open, FileAccess.Read))
            {
                if (extName.Equals("xls"))
                {
                    workbook = new HSSFWorkbook(fs);
                }
                else if (extName.Equals("xlsx"))
                {
                    workbook = new XSSFWorkbook(fs);
                } 
            }
            // Works on the first sheet, index 0, of the loaded file.
            this.Sheet = new NpoiExcelSheet(workbook, 0);
            this.DefaultCellStyle = new NpoiExcelCellStyle(workbook, _sheet, null);
            this.AreaManager = new NpoiExcelArea(this, new ExcelPostion(0, 0), new ExcelPostion(0, 0));
            CellStyleFamilys = new Dictionary<string, ICellStyle>();
        }
        #endregion

        #region 获取行对象
        /// <summary>
        /// 强制从指定索引创建一个新行，行索引可以不连续，但建议连续
        /// </summary>
        /// <param name="RowIndex"></param>
        /// <param name="ForceCreate"></param>
        /// <returns></returns>
        public IRow GetRow(int RowIndex, bool ForceCreate = false)
        {
            // ForceCreate makes a fresh row even where one already exists. Otherwise an existing
            // row is reused, and only a missing row is created.
            if (ForceCreate)
                return _sheet.CreateRow(RowIndex);
            else
            {
                IRow row = _sheet.GetRow(RowIndex);
                if (row == null)
                {
                    row = _sheet.CreateRow(RowIndex);
                }
                return row;
            }

        }
        #endregion

        #region 获取单元格对象
        public ExcelCell GetCell(ExcelPostion Postion, bool ForceCreate = false)
        {
            return GetCell(Postion.RowIndex, Postion.ColumnIndex, ForceCreate);
        }

        public ExcelCell GetCell(int RowIndex, int ColumnIndex, bool ForceCreate = false)
        {
            // ForceCreate is not passed on. The row comes from GetRow's reuse path, and a cell
            // that is already there is kept.
            IRow row = GetRow(RowIndex);
            return GetCell(row, ColumnIndex);
        }

        public ExcelCell GetCell(IRow Row, int ColumnIndex, bool ForceCreate = false)
        {
            // A cell that already exists keeps its own style. Only a newly created cell gets the
            // default style, and only when one is set.
            ICell cell = Row.GetCell(ColumnIndex);
            if (cell == null)
            {
                cell = Row.CreateCell(ColumnIndex);
                if (_defaultCellStyle != null)
                {
                    cell.CellStyle = _defaultCellStyle;
                }
            }
            return new NpoiExcelCell(this, cell);
        }
        #endregion

        #region 行列调整处理

        public void SetRowHeight(int startRow, int endRow, int heightValue)
        {
            // Only the row range matters here; column 0 just fills the area's corners. For
            // example, (2, 5) covers rows 2 to 5.
            ExcelArea area = new NpoiExcelArea(this, new ExcelPostion(startRow, 0), new ExcelPostion(endRow, 0));
            area.SetAllRowHeight(heightValue);
        }

        public void SetRowHeight(int rowIndex, int heightValue)
        {
            this.SetRowHeight(rowIndex, rowIndex, heightValue);
        }

        public void SetColumnWidth(int startCol, int endCol, int WidthValue)
        {
            // Only the column range matters here; row 0 just fills the area's corners.
            ExcelArea area = new NpoiExcelArea(this, new ExcelPostion(0, startCol), new ExcelPostion(0, endCol));
            area.SetAllColumnWidth(WidthValue);
        }

        public void SetColumnWidth(int ColumnIndex, int WidthValue)
        {
            this.SetColumnWidth(ColumnIndex, ColumnIndex, WidthValue);
        }
        #endregion

        #region 数据保存处理

        /// <summary>
        /// 将工作簿保存到指定路径的文件中
        /// </summary>
        public void SaveAs(string PathName)
        {
            // FileMode.Create overwrites any existing file at PathName.
            using (FileStream fs = new FileStream(PathName, FileMode.Create))
            {
                workbook.Write(fs);
                fs.Close();
                // Nulls the workbook, so any later call that uses it, including a second SaveAs or
                // Download, has no workbook to write.
                workbook = null;
            }
        }

        /// <summary>
        /// 下载当前工作簿
        /// </summary>
        /// <remarks>注意：前端异步Ajax文件到下载响应不了，需同步，两种办法：</remarks>
        ///     1. 打开Excel后方法中写HttpContext.Current.Server.Transfer(Request.RawUrl) 让"同步Ajax请求" 变成 "同步新页面请求"
        ///     2. 在后台用 Response.Redirect 指向资源URL;
        /// 
        public void Download(string PathName, string fileName, bool isSave)
        {
            // The workbook goes to disk first and the response body is read back from that file.
            // PathName must therefore be writable even when isSave is false.
            this.SaveAs(PathName);

            FileStream fileStream = new FileStream(PathName, FileMode.Open);
            byte[] b = new byte[(int)fileStream.Length];

            fileStream.Read(b, 0, b.Length);
            fileStream.Close();

            // With isSave false the file is only a temporary copy, and it is deleted once its
            // bytes are in memory.
            if (!isSave)
            {
                if (File.Exists(PathName))
                {
                    File.Delete(PathName);
                }
            }

            var context = HttpContext.Current;

            context.Response.ContentType = "application/octet-stream";
            // The name is URL-encoded as UTF-8 so non-ASCII names such as Chinese reach the
            // browser intact. The octet-stream content type makes the browser treat the response
            // as a file download.
            context.Response.AddHeader("Content-Disposition", "attachment;  filename=" + HttpUtility.UrlEncode(fileName, System.Text.Encoding.UTF8));
            context.Response.BinaryWrite(b);
            context.Response.Flush();
            // Ending the response stops the request here, so code after Download in the same
            // request does not run.
            context.Response.End();
        }

        public void Download(string FullFileName, bool IsSave)
        {
            // The download name comes from the path through Util.GetFileName, with a fallback name
            // passed in.
            this.Download(FullFileName, Util.GetFileName(FullFileName, "未命名.gif"), IsSave);
        }
        #endregion
    }

    /// <summary>
    /// 帮助类
    /// </summary>
    public abstract class ExcelNpoiDataDeal : ExcelNpoiBase
    {
        public ExcelNpoiDataDeal(ExcelVersion version, string SheetName) : base(version, SheetName) { }
        public ExcelNpoiDataDeal(string NormlFilePath) : base(NormlFilePath) { }

        #region 属性
        private ExcelHeader _Header;
        /// <summary>
        /// Created on first read, so the getter never returns null.
        /// </summary>
        public ExcelHeader Header
        {
            get
            {
                if (_Header == null) _Header = new ExcelHeader();
                return _Header;
            }
            set
            {
                _Header = value;
            }
        }
        private ExcelPostion _FillStartPos;
        private ExcelPostion _FillEndPos;
        private ExcelArea _FillDataArea;
        /// <summary>
        /// Before any fill, each read returns a new area at (0, 0). After a fill, it returns the
        /// area recorded by that fill.
        /// </summary>
        public ExcelArea FillDataArea
        {
            get
            {
                if (_FillDataArea != null) return _FillDataArea;
                else return new NpoiExcelArea(this, new ExcelPostion(0, 0), new ExcelPostion(0, 0));
            }
        }
        #endregion

        #region 数据填充处理

        #region DataTable
        public void FillDataTable(DataTable Data, int StartRowIndex, int StartColumnIndex, bool Transpose = false)
        {
            _FillStartPos = new ExcelPostion(StartRowIndex, StartColumnIndex);
            ExcelPostion currentPosition = new ExcelPostion() { RowIndex = StartRowIndex, ColumnIndex = StartColumnIndex };
            #region 表头处理
            // An empty header is built from every column of the table, in column order. A header
            // set by the caller decides which columns are written and in what order.
            // TryUseDefaultLabels runs in both cases.
            if (this.Header == null || this.Header.Items.Count == 0)
            {
                if (this.Header == null)
                {
                    this.Header = new ExcelHeader();
                }
                foreach (DataColumn column in Data.Columns)
                {
                    Header.Items.Add(new ExcelHeaderItem() { FiledName = column.ColumnName });
                }
            }
            this.Header.TryUseDefaultLabels();
            #endregion

            #region 内容填充
            // Without Transpose, each DataRow fills one sheet row across the columns. With
            // Transpose, each fills one sheet column downward. The inner index resets to the start
            // for every record.
            foreach (DataRow Row in Data.Rows)
            {
                if (!Transpose)
                {
                    currentPosition.ColumnIndex = StartColumnIndex;
                }
                else
                {
                    currentPosition.RowIndex = StartRowIndex;
                }
                foreach (ExcelHeaderItem item in Header.Items)
                {
                    // Each value is looked up by the header's field name, and a name missing from
                    // the table makes the DataRow indexer throw ArgumentException. The column's
                    // DataType decides how SetValue stores the value.
                    GetCell(currentPosition, true).SetValue(Row[item.FiledName], Data.Columns[item.FiledName].DataType, item.FiledFormat);
                    if (Transpose)
                    {
                        currentPosition.RowIndex++;
                    }
                    else
                    {
                        currentPosition.ColumnIndex++;
                    }
                }
                if (Transpose)
                {
                    currentPosition.ColumnIndex++;
                }
                else
                {
                    currentPosition.RowIndex++;
                }
            }
            #endregion

            // Example: 3 rows and 2 header items written from (1, 0) leave currentPosition at (4,
            // 2), one past the last row and column written. Add(-1, -1) is then applied to reach
            // (3, 1). With no rows or no items nothing is written, and the end stays at the start.
            if (Data.Rows.Count > 0 && Header.Items.Count > 0)
            {
                currentPosition.Add(-1, -1);
            }

            _FillEndPos = currentPosition;
            // FillDataArea returns this area until the next fill.
            _FillDataArea = new NpoiExcelArea(this, _FillStartPos, _FillEndPos);
        }

        #endregion

        #region Generic
        public void FillListData<T>(List<T> Data, int StartRowIndex, int StartColumnIndex, bool Transpose = false)
        {
            _FillStartPos = new ExcelPostion(StartRowIndex, StartColumnIndex);
            ExcelPostion currentPosition = new ExcelPostion() { RowIndex = StartRowIndex, ColumnIndex = StartColumnIndex };
            #region 获取数据列表属性列表，并处理表头信息

            List<PropertyInfo> propertyList;
            // With no header, there is one item per public property of T, in the order
            // GetProperties returns them. With a given header, there is one property per item,
            // found by name. A name with no matching property gives null, and GetValue then
            // throws.
            if (this.Header == null || this.Header.Items.Count == 0)
            {
                propertyList = typeof(T).GetProperties().ToList<PropertyInfo>();
                this.Header = new ExcelHeader();
                foreach (PropertyInfo property in propertyList)
                {
                    Header.Items.Add(new ExcelHeaderItem() { FiledName = property.Name });
                }
            }
            else
            {
                propertyList = new List<PropertyInfo>();
                foreach (ExcelHeaderItem header in Header.Items)
                {
                    propertyList.Add(typeof(T).GetProperty(header.FiledName));
                }
            }
            Header.TryUseDefaultLabels();

            #endregion

            #region 内容填充

            foreach (T RowData in Data)
            {
                if (!Transpose)
                {
                    currentPosition.ColumnIndex = StartColumnIndex;
                }
                else
                {
                    currentPosition.RowIndex = StartRowIndex;
                }
                int i = 0;
                foreach (PropertyInfo propertyInfo in propertyList)
                {
                    // Formats are read by position, so item i's format goes with propertyList[i].
                    // The two lists line up because both come from Header.Items.
                    string strFormat = Header.Items[i].FiledFormat;
                    i++;
                    object value = propertyInfo.GetValue(RowData, null);
                    Type type = propertyInfo.PropertyType;
                    GetCell(currentPosition, true).SetValue(value, type, strFormat);
                    if (Transpose)
                    {
                        currentPosition.RowIndex++;
                    }
                    else
                    {
                        currentPosition.ColumnIndex++;
                    }
                }
                if (Transpose)
                {
                    currentPosition.ColumnIndex++;
                }
                else
                {
                    currentPosition.RowIndex++;
                }
            }
            #endregion

            // Same end-position rule as FillDataTable.
            if (Data.Count > 0 && Header.Items.Count > 0)
            {
                currentPosition.Add(-1, -1);
            }
            _FillEndPos = currentPosition;
            _FillDataArea = new NpoiExcelArea(this, _FillStartPos, _FillEndPos);
        }
        #endregion

        #region Model
        public void FillModelData<T>(T Data, int StartRowIndex, int StartColumnIndex, bool Transpose = false)
        {
            // Wraps one object in a one-item list so it goes through FillListData. With Transpose,
            // its properties run down a single column.
            List<T> Datas = new List<T>();
            Datas.Add(Data);
            FillListData(Datas, StartRowIndex, StartColumnIndex, Transpose);
        }
        #endregion

        #endregion
    }

    /// <summary>
    /// 帮助类
    /// </summary>
    public class ExcelNpoiUtil : ExcelNpoiDataDeal
    {
        public ExcelNpoiUtil(ExcelVersion version, string SheetName) : base(version, SheetName) { }
        public ExcelNpoiUtil(string NormlFilePath) : base(NormlFilePath) { }

        #region 属性
        /// <summary>
        /// 创建表头 委托
        /// </summary>
        /// <param name="Sender"></param>
        public delegate void CreateTableHeaderHanlder(ExcelNpoiUtil Sender);
        /// <summary>
        /// Data starts at row 1, column 0, leaving row 0 for the header that CreateTableHeader
        /// writes.
        /// </summary>
        public ExcelPostion AutoFillStartPos = new ExcelPostion() { RowIndex = 1, ColumnIndex = 0 };
        /// <summary>
        /// Replaceable header writer that AutoFill calls after the data; it defaults to
        /// CreateTableHeader.
        /// </summary>
        public CreateTableHeaderHanlder CreateDefaultTableHeader = new CreateTableHeaderHanlder(CreateTableHeader);
        #endregion

        #region 自动填充处理
        public static void CreateTableHeader(ExcelNpoiUtil Sender)
        {
            // Builds one new centered, bordered, bold 10-point style on each call and gives it to
            // every header cell. Labels go on row 0 starting at column 0, whatever
            // AutoFillStartPos is.
            ICellStyle titleStyle = Sender.Sheet.Workbook.CreateCellStyle();
            titleStyle.VerticalAlignment = VerticalAlignment.Center;
            titleStyle.Alignment = HorizontalAlignment.Center;
            ExcelCellStyle.SetBorder(titleStyle, ExcelColor.BLACK, ExcelColor.GREY_25_PERCENT, BorderStyle.Thin);
            ExcelCellStyle.SetFont(Sender.workbook, titleStyle, ExcelColor.BLACK, 10, "SimSun", true, false);
            int i = 0;
            foreach (ExcelHeaderItem item in Sender.Header.Items)
            {
                Sender.GetCell(0, i, true).SetValue(item.Label).SetStyle(titleStyle);
                i++;
            }
        }

        public void AutoFill(DataTable Data)
        {
            // Resets the default style before filling. The header is written after FillDataTable
            // because an empty Header only gets its items during the fill.
            DefaultCellStyle.SetToNormalStyle();
            FillDataTable(Data, this.AutoFillStartPos.RowIndex, this.AutoFillStartPos.ColumnIndex);
            CreateDefaultTableHeader(this);
        }

        public void AutoFill<T>(List<T> Data)
        {
            DefaultCellStyle.SetToNormalStyle();
            // Same order as the DataTable overload: fill first so Header.Items exists, then write
            // the header row.
            FillListData<T>(Data, this.AutoFillStartPos.RowIndex, this.AutoFillStartPos.ColumnIndex);
            CreateDefaultTableHeader(this);
        }
        #endregion

        #region 快速普通导入 到 DataTable
        /// <summary>
        /// Excel文件转DataTable
        /// </summary>
        /// <param name="filePath">导入路径(包含文件名与扩展名)</param>
        /// <returns></returns>
        public static DataTable ExcelToDataTable(string filePath, int sheetIndex = 0)
        {
            // Same extension rule as the file constructor; any other extension returns an empty
            // table.
            string extName = Util.GetExtName(filePath, "gif").ToLower();

            DataTable data = new DataTable();
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                if (extName.Equals("xls")) //2003
                {
                    HSSFWorkbook wk = new HSSFWorkbook(fs);
                    data = ExportToDataTable(wk.GetSheetAt(sheetIndex));
                }
                else if (extName.Equals("xlsx")) //2007
                {
                    XSSFWorkbook wk = new XSSFWorkbook(fs);
                    data = ExportToDataTable(wk.GetSheetAt(sheetIndex));
                }
            }
            return data;
        }

        /// <summary>
        /// Excel文件
        /// </summary>
        /// <param name="sheet">内存中的工作簿Sheet对象</param>
        /// <returns></returns>
        private static DataTable ExportToDataTable(ISheet sheet)
        {
            DataTable dataTable = new DataTable();
            //表头  
            IRow header = sheet.GetRow(0);
            // The header row is row 0. LastCellNum is one past the last cell, so header cells in
            // columns 1 to 3 give start 1, end 4 and three DataTable columns. Column names come
            // from the cell text, so duplicate names make Columns.Add throw.
            int start = header.FirstCellNum;
            int end = header.LastCellNum;
            for (int i = start; i < end; i++)
            {
                dataTable.Columns.Add(header.GetCell(i)?.ToString());
            }
            // Data begins on the row after the first row; end is exclusive.
            start = sheet.FirstRowNum + 1;
            end = sheet.LastRowNum + 1;
            //数据  
            for (int i = start; i < end; i++)
            {
                // A missing row ends the read, so rows after a gap are not loaded.
                IRow row = sheet.GetRow(i);
                DataRow dataRow = dataTable.NewRow();
                if (row != null)
                {
                    // m is the column of cell j, counted from the header's first cell; cells outside
                    // the header's columns are not read.
                    for (int j = Math.Max(row.FirstCellNum, header.FirstCellNum), m = j - header.FirstCellNum, l = Math.Min(row.LastCellNum, header.LastCellNum); j < l; j++, m++)
                    {
                        ICell cell = row.GetCell(j);
                        if (cell != null)
                        {
                            // Columns added by name are string-typed, so numbers and booleans are
                            // stored as their text, and dates arrive as numeric serial values.
                            // Blank, formula and error cells become "".
                            switch (cell.CellType)
                            {
                                case CellType.String:
                                    dataRow[m] = cell.StringCellValue;
                                    break;
                                case CellType.Numeric:
                                    dataRow[m] = cell.NumericCellValue;
                                    break;
                                case CellType.Boolean:
                                    dataRow[m] = cell.BooleanCellValue;
                                    break;
                                default:
                                    dataRow[m] = "";
                                    break;
                            }
                        }
                    }
                    // Rows whose first header column is empty are dropped.
                    if (!string.IsNullOrEmpty(dataRow[0].ToString()) && dataRow[0].ToString() != "")
                    {
                        dataTable.Rows.Add(dataRow);
                    }
                }
                else
                {
                    break;
                }
            }
            return dataTable;
        }

        #endregion

        #region 快速普通导出
        /// <summary>
        /// 【泛型】普通导出
        /// </summary>
        public static void ExportExcel<T>(List<T> modelList, string[] Labels, string[] FiledNamesAndFormats, string filePath, bool isSave = true)
        {
            // The sheet is named after the file name without its extension. "xlsx" in any letter
            // case picks the 2007 format; everything else picks the 2003 format.
            string extName = Util.GetExtName(filePath, "gif");
            string sheetName = Util.GetFileNameWithoutExt(filePath, "未命名");

            ExcelNpoiUtil excelHelper;
            if (extName.ToLower() == "xlsx")
            {
                excelHelper = new ExcelNpoiUtil(ExcelVersion.V2007, sheetName);
            }
            else
                excelHelper = new ExcelNpoiUtil(ExcelVersion.V2003, sheetName);
            // Header.Set receives the labels and the field names with formats. AutoFill then
            // writes the data from row 1 and the labels on row 0, and Download saves to filePath
            // and streams the file.
            excelHelper.Header.Set(Labels, FiledNamesAndFormats);
            excelHelper.AutoFill(modelList);
            excelHelper.Download(filePath, Util.GetFileName(filePath, "未命名.gif"), isSave);
        }

        /// <summary>
        /// 【泛型】导出EXCEL 数据量太大时，分多页导出,过于大的话，内存溢出报错bug, 
        /// 尝试提高数据库查询速度，暂时先按目前分成多页才查询处理
        /// </summary>
        public static void ExportPagesExcel<T>(List<T> modelList, string[] Labels, string[] FiledNamesAndFormats, string filePath, int pageSize = 60000, bool isSave = true)
        {
            string extName = Util.GetExtName(filePath, "gif");
            string sheetName = Util.GetFileNameWithoutExt(filePath, "未命名");

            ExcelNpoiUtil excelHelper;
            if (extName.ToLower() == "xlsx")
            {
                excelHelper = new ExcelNpoiUtil(ExcelVersion.V2007, sheetName);
            }
            else
                excelHelper = new ExcelNpoiUtil(ExcelVersion.V2003, sheetName);
            //数据大于某一个值时，分页导出
            var totalCount = modelList.Count;//总行数
            // The page count rounds up. For example, 130000 rows with pageSize 60000 give 2 full
            // pages plus a remainder, so 3 pages covering rows 0-59999, 60000-119999 and
            // 120000-129999. A pageSize of 0 throws DivideByZeroException, and an empty list gives
            // 0 pages and a download with no data.
            var pages = totalCount / pageSize;//分成几页
            if (totalCount % pageSize > 0)
                pages++;

            int start = 0, end = 0;
            // One list is reused for all pages and emptied after each page is written.
            List<T> pageList = new List<T>();
            for (int i = 0; i < pages; i++)
            {
                start = i * pageSize;
                end = (i + 1) * pageSize - 1;
                if (end > totalCount - 1)
                    end = totalCount - 1;
                for (int j = start; j <= end; j++)
                {
                    pageList.Add(modelList[j]);
                }
                // The first page uses the base sheet name, and later pages append the page index,
                // for example "Report", "Report1", "Report2". Each name is passed to Sheet.Set
                // before its page is filled.
                if (i == 0)
                {
                    excelHelper.Sheet.Set(sheetName, true);
                }
                else
                {
                    excelHelper.Sheet.Set(sheetName + i.ToString(), true);
                }
                // Header is set again for each page before AutoFill writes that page from row 1.
                excelHelper.Header.Set(Labels, FiledNamesAndFormats);
                excelHelper.AutoFill(pageList);
                pageList.Clear();
            }
            excelHelper.Download(filePath, Util.GetFileName(filePath, "未命名.gif"), isSave);
        }

        /// <summary>
        /// 将DataTable数据导出到Excel
        /// </summary>
        public static void ExportExcel(DataTable data, string filePath, bool isSave = true)
        {
            string extName = Util.GetExtName(filePath, "gif");
            string sheetName = Util.GetFileNameWithoutExt(filePath, "未命名");

            ExcelNpoiUtil excelHelper;
            if (extName.ToLower() == "xlsx")
            {
                excelHelper = new ExcelNpoiUtil(ExcelVersion.V2007, sheetName);
            }
            else
                excelHelper = new ExcelNpoiUtil(ExcelVersion.V2003, sheetName);
            excelHelper.AutoFill(data);
            excelHelper.Download(filePath, Util.GetFileName(filePath, "未命名.gif"), isSave);
        }

        /// <summary>
        /// 将DataTable数据导出到Excel
        /// </summary>
        public static void ExportExcel(DataTable data, string[] DefaultLabels, string filePath, bool isSave = true)
        {
            string extName = Util.GetExtName(filePath, "gif");
            string sheetName = Util.GetFileNameWithoutExt(filePath, "未命名");

            ExcelNpoiUtil excelHelper;
            if (extName.ToLower() == "xlsx")
            {
                excelHelper = new ExcelNpoiUtil(ExcelVersion.V2007, sheetName);
            }
            else
                excelHelper = new ExcelNpoiUtil(ExcelVersion.V2003, sheetName);
            // DefaultLabels are handed to the header, whose items come from the table columns
            // during AutoFill.
            excelHelper.Header.DefaultLabels = DefaultLabels.ToList();
            excelHelper.AutoFill(data);
            excelHelper.Download(filePath, Util.GetFileName(filePath, "未命名.gif"), isSave);
        }

        /// <summary>
        /// 将DataTable数据导出到Excel 多页
        /// </summary>
        public static void ExportPagesExcel(DataTable data, string[] DefaultLabels, string filePath, int pageSize = 60000, bool isSave = true)
        {
            string extName = Util.GetExtName(filePath, "gif");
            string sheetName = Util.GetFileNameWithoutExt(filePath, "未命名");

            ExcelNpoiUtil excelHelper;
            if (extName.ToLower() == "xlsx")
            {
                excelHelper = new ExcelNpoiUtil(ExcelVersion.V2007, sheetName);
            }
            else
                excelHelper = new ExcelNpoiUtil(ExcelVersion.V2003, sheetName);
            //数据大于某一个值时，分页导出
            var totalCount = data.Rows.Count;//总行数
            var pages = totalCount / pageSize;//分成几页
            if (totalCount % pageSize > 0)
                pages++;

            int start = 0, end = 0;
            // Clone copies the schema but no rows, so each page is a table with the same columns.
            // It is cleared after each page.
            DataTable pageData = data.Clone();
            for (int i = 0; i < pages; i++)
            {
                start = i * pageSize;
                end = (i + 1) * pageSize - 1;
                if (end > totalCount - 1)
                    end = totalCount - 1;
                for (int j = start; j <= end; j++)
                {
                    // ItemArray copies the values into a new row, because a DataRow can belong to
                    // only one table.
                    pageData.Rows.Add(data.Rows[j].ItemArray);
                }
                if (i == 0)
                {
                    excelHelper.Sheet.Set(sheetName, true);
                }
                else
                {
                    excelHelper.Sheet.Set(sheetName + i.ToString(), true);
                }
                excelHelper.Header.DefaultLabels = DefaultLabels.ToList();
                excelHelper.AutoFill(pageData);
                pageData.Clear();
            }
            excelHelper.Download(filePath, Util.GetFileName(filePath, "未命名.gif"), isSave);
        }
        #endregion

        #region 快速普通导出(Excel图操作用)

        public static void LoadGraphExcelData(string filePath, DataTable data, string sheetName, int startRow, int startCol, string loadType, bool isSave = true)
        {
            // A loadType of "column" fills transposed; any other value fills row by row.
            LoadGraphExcelData(filePath, data, sheetName, startRow, startCol, loadType == "column", isSave);
        }
        /// <summary>
        /// 将DataTable数据导出到Excel 到指定Sheet
        /// </summary>
        public static void LoadGraphExcelData(string filePath, DataTable data, string sheetName, int startRow, int startCol, bool Transpose = false, bool isSave = true)
        {
            // Opens an existing file, writes into its named sheet without a header row, then saves
            // over the same path. With isSave false, that file is deleted after its bytes are
            // sent.
            ExcelNpoiUtil excelHelper = new ExcelNpoiUtil(filePath);
            excelHelper.Sheet.Set(sheetName, true);
            excelHelper.FillDataTable(data, startRow, startCol, Transpose);
            excelHelper.Download(filePath, Util.GetFileName(filePath, "未命名.gif"), isSave);
        }
        #endregion
    }
    #endregion

}
