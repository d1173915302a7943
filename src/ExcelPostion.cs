namespace GARDENOR.MVC.Utility
{
    /// <summary>
    /// Excel单元格位置。坐标原点为A0
    /// </summary>
    public class ExcelPostion
    {
        /// <summary>
        /// 行
        /// </summary>
        public int RowIndex { get; set; }
        /// <summary>
        /// 列
        /// </summary>
        public int ColumnIndex { get; set; }
        /// <summary>
        /// 创建默认单元格位置。
        /// </summary>
        public ExcelPostion()
        {
        }
        /// <summary>
        /// 创建单元格位置。
        /// </summary>
        /// <param name="RowIndex">起始行</param>
        /// <param name="ColumnIndex">起始列</param>
        public ExcelPostion(int RowIndex, int ColumnIndex)
        {
            this.RowIndex = RowIndex;
            this.ColumnIndex = ColumnIndex;
        }
        /// <summary>
        /// 单元格位置偏移。
        /// </summary>
        /// <param name="opRowIndex">行偏移量</param>
        /// <param name="opColumnIndex">列偏移量</param>
        /// <returns>是否完整计算，如果计算结果小于零，则取零并返回false。</returns>
        public bool Add(int opRowIndex,int opColumnIndex)
        {
            // Each axis is clamped to zero on its own. For example, (2,1).Add(-5,3) gives (0,4)
            // and returns false.
            RowIndex += opRowIndex;
            ColumnIndex += opColumnIndex;
            bool Result = true;            
            if (RowIndex < 0) { RowIndex = 0; Result = false; }
            if (ColumnIndex < 0) { ColumnIndex = 0; Result = false; }
            return Result;
        }
        /// <summary>
        /// 克隆Excel单元格位置对像
        /// </summary>
        /// <returns></returns>
        public ExcelPostion Clone()
        {
            // Add changes the position in place, so clone first to keep the original.
            return new ExcelPostion(RowIndex, ColumnIndex);
        }
        /// <summary>
        /// 判断两个单元格位置是否相等。
        /// </summary>
        /// <param name="opRowIndex">行号</param>
        /// <param name="opColumnIndex">列号</param>
        /// <returns></returns>
        public bool Equal(int opRowIndex,int opColumnIndex)
        {
            return (opRowIndex==RowIndex)&&(opColumnIndex == ColumnIndex);
        }
        /// <summary>
        /// 判断两个单元格位置是否相等。
        /// </summary>
        /// <param name="opPostion">两外一个单元格位置</param>
        /// <returns></returns>
        public bool Equal(ExcelPostion opPostion)
        {
            // opPostion must not be null. Positions compare by row and column, not by reference.
            return Equal(opPostion.RowIndex, opPostion.ColumnIndex);
        }
    }
}
