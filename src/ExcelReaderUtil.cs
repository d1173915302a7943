/*
 * Reads one worksheet of an Excel file through OLE DB into a DataTable. The constructor builds the
 * connection string from the file extension and resolves the sheet name, falling back to the first
 * table the provider lists when the name is empty. GetTable reads the sheet twice, once with
 * IMEX=1 and once with IMEX=0, and uses the second read to restore values that came back in E+
 * form. It then renames the columns to Col_0, Col_1 and so on and drops blank rows.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text.RegularExpressions;

namespace GARDENOR.MVC.Utility
{
    /// <summary>
    /// Excel读取工具
    /// </summary>
    /// <remarks>
    /// ADO方法只能读取文本内容，且表和工作薄名称有限制。NPOI方法不能读取E+的值。
    /// </remarks>
    public class ExcelReaderUtil
    {
        /// <summary>
        /// Excel物理文件路径
        /// </summary>
        string excelPath;//Excel物理文件路径
        /// <summary>
        /// 读取的Excel工作薄名
        /// </summary>
        string excelTableName;//读取的工作薄名
        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        string connStr;//数据库连接字符串
        /// <summary>
        /// 构造Excel数据读取对像
        /// </summary>
        /// <param name="ExcelPath">Excel物理文件路径</param>
        /// <param name="ExcelTableName">读取的Excel工作薄名</param>
        public ExcelReaderUtil(string ExcelPath, string ExcelTableName)
        {
            excelPath = ExcelPath;
            // Only the lower-cased ending decides the provider. A path ending in xlsx uses ACE
            // with Excel 12.0, and every other path uses JET with Excel 8.0; in both, HDR=YES
            // treats the first row as column names.
            if (excelPath.ToLower().EndsWith("xlsx"))
            {
                connStr = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + excelPath + ";Extended Properties='Excel 12.0;HDR=YES;IMEX=1'";
            }
            else
            {
                connStr = "Provider=Microsoft.JET.OLEDB.4.0;Data Source=" + excelPath + ";Extended Properties='Excel 8.0;HDR=YES;IMEX=1'";
            }
            excelTableName = ExcelTableName;
            // Removing ']' lets the name sit inside the square brackets of the queries below; a
            // null name stays null.
            if (excelTableName != null) excelTableName = excelTableName.Replace("]", "");
            // Only an empty string triggers the lookup, so a name made only of ']' characters also
            // ends up as the first sheet.
            if (excelTableName == "") excelTableName = GetFirstTableName();
        }
        /// <summary>
        /// 文件是否存在
        /// </summary>
        /// <returns></returns>
        public bool IsExist()
        {
            try
            {
                // The test is reading one row with the same kind of query GetTable uses. Any
                // failure, such as a missing file or an unknown sheet, returns false.
                string strExcel = "select top 1 * from [" + excelTableName + "]";
                OleDbConnection myConn = new OleDbConnection(connStr);
                DataTable DTexecl = new DataTable();
                OleDbDataAdapter myCommand = new OleDbDataAdapter(strExcel, myConn);
                myCommand.Fill(DTexecl);
                myConn.Dispose();
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 第一个表名
        /// </summary>
        /// <returns></returns>
        public string GetFirstTableName()
        {
            try
            {
                OleDbConnection conn = new OleDbConnection(connStr);
                conn.Open();
                System.Data.DataTable dt = conn.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, null);
                conn.Close();
                conn.Dispose();
                // Column 2 of the OLE DB tables schema holds the table name, and the first row is
                // taken. Any error, including an empty schema, gives Sheet1$.
                return dt.Rows[0][2].ToString().Trim();
            }
            catch
            {
                return "Sheet1$";
            }
        }
        /// <summary>
        /// Excel表内容
        /// </summary>
        /// <returns></returns>
        public DataTable GetTable()
        {
            string strExcel = "select * from [" + excelTableName + "]";
            OleDbConnection myConn;
            DataTable DTexecl = new DataTable();
            OleDbDataAdapter myCommand;
            // Only the first read is wrapped, and its failure is rethrown with a message. A
            // failure in the second read below propagates unchanged.
            try
            {
                myConn = new OleDbConnection(connStr);
                DTexecl = new DataTable();
                myCommand = new OleDbDataAdapter(strExcel, myConn);
                myCommand.Fill(DTexecl);
                myConn.Dispose();
            }
            catch (Exception ex)
            {
                //mixed在链接里不起作用
                throw new Exception("找不到对应工作薄，或上传Excel文件不正确！", ex);
            }
            //不修正属性无法屏蔽E+情况。
            myConn = new OleDbConnection(connStr.Replace("IMEX=1", "IMEX=0"));
            DataTable DataTable_Reader = new DataTable();
            myCommand = new OleDbDataAdapter(strExcel, myConn);
            myCommand.Fill(DataTable_Reader);
            myConn.Dispose();
            //检查与处理一下E+的情况
            for (int i = 0; i < DTexecl.Rows.Count && i < DataTable_Reader.Rows.Count; i++)
            {
                for (int j = 0; j < DTexecl.Columns.Count && j < DataTable_Reader.Columns.Count; j++)
                {
                    if (DTexecl.Rows[i][j].ToString().ToUpper().IndexOf("E+") != -1)
                    {
                        // The IMEX=0 value replaces the text only when it is not blank, so a cell
                        // that the second read returned empty keeps its E+ text.
                        if (DataTable_Reader.Rows[i][j].ToString().Trim() != "")
                        {
                            DTexecl.Rows[i][j] = DataTable_Reader.Rows[i][j].ToString();
                        }
                    }
                    //再处理一次
                    if (Regex.IsMatch(DTexecl.Rows[i][j].ToString(), @"^-?\d+(\.\d+)?[eE]\+\d+$"))
                    {
                        // Expands a number still in exponent form by shifting the decimal digits.
                        // So 1.2345E+5 gives 123450 and 1E+3 gives 1000. Digits past the exponent
                        // are cut, so 1.2345E+2 gives 123.
                        var value = DTexecl.Rows[i][j].ToString().ToUpper();
                        var digits = (value.Substring(0, value.IndexOf("E+")) + ".").Split('.');
                        var exponent = CUtil.CInt(value.Substring(value.IndexOf("E+") + 2), 0);
                        DTexecl.Rows[i][j] = digits[0] + (digits[1] + new string('0', exponent)).Substring(0, exponent);
                    }
                }
            }
            for (int i = 0; i < DTexecl.Columns.Count; i++)
            {
                // The header names read through HDR=YES are dropped, so the first column becomes
                // Col_0 whatever its heading was.
                DTexecl.Columns[i].ColumnName = "Col_" + i.ToString();
            }
            //删 除尾部全空行
            for (int n = DTexecl.Rows.Count - 1; n >= 0; n--)
            {
                bool empty = true;
                for (int i = 0; i < DTexecl.Columns.Count; i++)
                {
                    if (DTexecl.Rows[n][i].ToString().Trim() != "") empty = false;
                }
                if (empty) DTexecl.Rows.RemoveAt(n);
            }
            return DTexecl;
        }
    }
}
