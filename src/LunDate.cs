using System;

namespace GARDENOR.MVC.Utility
{
    /// <summary>
    /// 阴阳历
    /// </summary>
    public class LunDate
    {
        /// <summary>
        /// 日期
        /// </summary>
        public DateTime Date;
        /// <summary>
        /// 农历
        /// </summary>
        public string ChineseDate;
        /// <summary>
        /// 是否闰月
        /// </summary>
        public bool IsRunYue = false;
    }
}
