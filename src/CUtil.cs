/*
 * Converts loosely typed values such as database fields to numbers and dates through one generic
 * helper, which returns the caller's default instead of throwing.
 */
using System;

namespace GARDENOR.MVC.Utility
{
    /// <summary>
    /// 类型转换，转换失败时返回默认值而不抛出异常
    /// </summary>
    public class CUtil
    {
        private static T To<T>(object value, T defaultValue)
        {
            // DBNull is checked as well as null, so an empty database column also gives the
            // default.
            if (value == null || value is DBNull) return defaultValue;
            try
            {
                return (T)Convert.ChangeType(value, typeof(T));
            }
            catch
            {
                // Any conversion failure ends here, for example a FormatException for "abc" or an
                // OverflowException for a value beyond the target type's range.
                return defaultValue;
            }
        }

        public static int CInt(object value, int defaultValue)
        {
            return To(value, defaultValue);
        }

        public static long CLong(object value, long defaultValue)
        {
            return To(value, defaultValue);
        }

        public static float CFloat(object value, float defaultValue)
        {
            return To(value, defaultValue);
        }

        public static double CDbl(object value, double defaultValue)
        {
            return To(value, defaultValue);
        }

        /// <summary>
        /// 转换为日期，失败时返回 DateTime.MinValue
        /// </summary>
        public static DateTime CDate(object value)
        {
            return To(value, DateTime.MinValue);
        }

        /// <summary>
        /// 四舍五入为整数
        /// </summary>
        public static int Round(object value, int defaultValue)
        {
            // Rounding comes from Convert.ChangeType: a double 2.5 becomes 2 and 3.5 becomes 4
            // (ties go to even), while the string "2.5" cannot be parsed as int and yields
            // defaultValue.
            return CInt(value, defaultValue);
        }
    }
}
