/*
 * Week numbering in which weeks start on Sunday and week 1 runs from 1 January to the first
 * Saturday.
 */
using System;

namespace GARDENOR.MVC.Utility
{
    public class TimeUtil
    {
        //当年1月1日是星期几
        public static int YearStartWeekDay(int year)
        {
            DateTime dt = new DateTime(year, 1, 1);
            return (int)dt.DayOfWeek;
        }

        //计算当年的第几周
        public static int WeekOfYear(DateTime day)
        {
            int DayOfYear = day.DayOfYear;

            int s1 = 7 - YearStartWeekDay(day.Year);//第一周的天数
            int s2 = DayOfYear - s1;//除第一周外其他的天数

            // For example, a year starting on Wednesday gives s1 = 4. For 10 January, s2 = 6 and
            // Ceiling(6/7) = 1, which gives week 2.
            int sn = CUtil.CInt(Math.Ceiling(s2 / 7.00) + 1, 0);//其他天数需要多少周？Ceiling向上取值 9.1取10

            return sn;//返回第几周
        }
        //计算当年共有多少周
        public static int WeeksInYear(int year)
        {
            DateTime day = new DateTime(year + 1, 1, 1);
            return WeekOfYear(day.AddDays(-1));
        }

        /// <summary>
        /// Indexed by (int)DayOfWeek, so index 0 is Sunday.
        /// </summary>
        public static string[] WeekDayName = new string[] { "日", "一", "二", "三", "四", "五", "六" };
    }
}
