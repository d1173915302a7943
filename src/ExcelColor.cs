/*
 * Wraps NPOI's HSSF colour indexes in a small type whose short Value is what font and fill
 * settings take.
 */
using NPOI.HSSF.Util;

namespace GARDENOR.MVC.Utility
{
    /// <summary>
    /// Excel颜色。Value为NPOI颜色索引；ExcelDemo把每个公共属性当作静态ExcelColor读取，所以Value是字段。
    /// </summary>
    public class ExcelColor
    {
        /// <summary>
        /// NPOI颜色索引
        /// </summary>
        public short Value;

        /// <summary>
        /// The constructor is private, so only the colours listed below can be made.
        /// </summary>
        private ExcelColor(short Value)
        {
            this.Value = Value;
        }

        /// <summary>
        /// Each property builds a new instance on every read, so two reads of RED are different
        /// objects with equal Value; compare colours by Value.
        /// </summary>
        public static ExcelColor RED => new ExcelColor(HSSFColor.Red.Index);
        public static ExcelColor PALE_BLUE => new ExcelColor(HSSFColor.PaleBlue.Index);
        public static ExcelColor BLUE => new ExcelColor(HSSFColor.Blue.Index);
        public static ExcelColor YELLOW => new ExcelColor(HSSFColor.Yellow.Index);
        public static ExcelColor WHITE => new ExcelColor(HSSFColor.White.Index);
        public static ExcelColor BLACK => new ExcelColor(HSSFColor.Black.Index);
        public static ExcelColor GREY_25_PERCENT => new ExcelColor(HSSFColor.Grey25Percent.Index);
        /// <summary>
        /// 自动颜色（不改变）
        /// </summary>
        public static ExcelColor NoChange => new ExcelColor(HSSFColor.COLOR_NORMAL);
    }
}
