namespace GARDENOR.MVC.Utility
{
    /// <summary>
    /// Excel文件版本
    /// </summary>
    public enum ExcelVersion
    {
        /// <summary>
        /// Excel 2003 (.xls)
        /// </summary>
        V2003,
        /// <summary>
        /// Excel 2007 (.xlsx)
        /// </summary>
        V2007
    }

    /// <summary>
    /// 工作薄操作结果
    /// </summary>
    public enum ExcelAction
    {
        /// <summary>
        /// 不存在
        /// </summary>
        NoExists,
        /// <summary>
        /// 新建
        /// </summary>
        Create,
        /// <summary>
        /// 已存在
        /// </summary>
        Exists
    }
}
