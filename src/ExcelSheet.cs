/*
 * Holds a workbook and the sheet currently being worked on, and switches that sheet by name or by
 * index. Set builds an NpoiExcelSheet for the lookup and moves Base to the found or created sheet
 * only when the lookup's Status is not NoExists. It returns the lookup object so the caller can
 * read Status, which the NpoiExcelSheet constructors set to Create, Exists or NoExists.
 */
using NPOI.SS.UserModel;
namespace GARDENOR.MVC.Utility {
/// <summary>
/// Excel工作薄
/// </summary>
public abstract class ExcelSheet 
{
/// <summary>
/// Excel工作薄
/// </summary>
public IWorkbook Workbook { get; set; }
/// <summary>
/// Excel表
/// </summary>
public ISheet Base { get; set; }
/// <summary>
/// 表名称
/// </summary>
public string SheetName => Base == null ? "" : Base.SheetName;
/// <summary>
/// 当前状态
/// </summary>
public ExcelAction Status { get; set; }
public ExcelSheet Set(string SheetName ,bool CreateIfNotExists= true)
{
    var s= new NpoiExcelSheet(Workbook, SheetName, CreateIfNotExists);
    // On NoExists the current Base is kept, so work continues on the previous sheet, while the
    // returned object has a null Base.
    if (s.Status != ExcelAction.NoExists)
    {
        Base = s.Base;
    }
    return s;
}
public ExcelSheet Set(int SheetIndex)
{
    var s= new NpoiExcelSheet(Workbook, SheetIndex);
    if (s.Status != ExcelAction.NoExists)
    {
        Base = s.Base;
    }
    return s;
}
}}

namespace GARDENOR.MVC.Utility {
    /// <summary>
    /// NPOI工作薄
    /// </summary>
    internal class NpoiExcelSheet : ExcelSheet
    {
        /// <summary>
        /// 根据工作薄和表名称生成NPOI工作薄
        /// </summary>
        /// <param name="Workbook"></param>
        /// <param name="SheetName"></param>
        /// <param name="CreateIfNotExists"></param>
        internal NpoiExcelSheet(IWorkbook Workbook, string SheetName, bool CreateIfNotExists = false)
        {
            this.Workbook = Workbook;
            var Base = Workbook.GetSheet(SheetName);
            if (Base == null)
            {
                // CreateIfNotExists defaults to false here, while Set passes true by default.
                if (CreateIfNotExists)
                {
                    this.Base = Workbook.CreateSheet(SheetName);
                    Status = ExcelAction.Create;
                }
                else
                {
                    Status = ExcelAction.NoExists;
                }
            }
            else
            {
                this.Base = Base;
                Status = ExcelAction.Exists;
            }
        }
        /// <summary>
        /// 根据工作薄和索引值生成NPOI工作薄
        /// </summary>
        /// <param name="Workbook"></param>
        /// <param name="SheetIndex"></param>
        internal NpoiExcelSheet(IWorkbook Workbook, int SheetIndex)
        {
            this.Workbook = Workbook;
            // An index equal to or past NumberOfSheets gives NoExists; with two sheets, for
            // example, index 2 is not found.
            var Base = SheetIndex < Workbook.NumberOfSheets ? Workbook.GetSheetAt(SheetIndex) : null;
            if (Base == null)
            {
                Status = ExcelAction.NoExists;
            }
            else
            {
                this.Base = Base;
                Status = ExcelAction.Exists;
            }
        }
        /// <summary>
        /// 根据工作薄和表格构造对像。
        /// </summary>
        /// <param name="Workbook"></param>
        /// <param name="Sheet"></param>
        internal NpoiExcelSheet(IWorkbook Workbook, ISheet Sheet)
        {
            this.Workbook = Workbook;
            // No lookup is done; the given sheet is taken as existing.
            Base = Sheet;
            Status = ExcelAction.Exists;
        }
    }
}
