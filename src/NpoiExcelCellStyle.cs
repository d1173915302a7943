using NPOI.SS.UserModel;
namespace GARDENOR.MVC.Utility
{
    /// <summary>
    /// NPOI表格单元格样式
    /// </summary>
    internal class NpoiExcelCellStyle:ExcelCellStyle
    {
        /// <summary>
        /// 由NPOI工作薄与样式构造样式对像
        /// </summary>
        /// <param name="Workbook">NPOI工作薄</param>
        /// <param name="Sheet">样式所在表</param>
        /// <param name="Style">NPOI样式对像</param>
        public NpoiExcelCellStyle(IWorkbook Workbook,ISheet Sheet,ICellStyle Style)
        {
            this.Workbook = Workbook;
            this.Sheet = Sheet;
            // Setting Base directly keeps the given style, so the lazy getter never creates a
            // separate one.
            this.Base = Style;
        }
    }    
}
