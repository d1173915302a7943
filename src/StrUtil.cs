using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Text.RegularExpressions;
using System.Web;

namespace GARDENOR.MVC.Utility
{
    public class StrUtil
    {
        /// <summary>
        /// 判断字符是否为中文
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static bool IsDoubleStr(char c)
        {
            int code = c;
            // Any char above 255 counts as width 2, not only Chinese characters; chars 0 to 255
            // count as 1.
            if (code < 0) code += 65535;
            if (code > 255)
            {
                //中文
                return true;
            }
            else
            {
                //非中文
                return false;
            }
        }
        /// <summary>
        /// 截取字符串
        /// </summary>
        /// <param name="s">截取原始字符串</param>
        /// <param name="i">截取长度(单位Byte，一个汉字 = 2 byte)</param>
        /// <param name="extStr">截取后增加字符串</param>
        /// <returns></returns>
        public static string Left(string s, int i, string extStr)
        {
            // Null or whitespace-only input returns "".
            if (string.IsNullOrWhiteSpace(s)) return "";
            //字符串长度
            int l = s.Length;
            //已截取长度
            int ii = 0;
            //截取下来的字符串
            StringBuilder ss = new StringBuilder("");
            // A length of 0 or below means no limit.
            if (i <= 0) i = Int32.MaxValue;

            // The whole string is returned when its width fits in i plus the length of extStr.
            // Example: "测试ab" has width 6, i=4, extStr "..." gives 6 <= 7, so it is returned
            // uncut. A null extStr throws here.
            if (Len(s) <= (i+extStr.Length)) return s;//被截取长度小于设置长度

            for (int n = 0; n < l; n++)
            {
                char c = s[n];
                if (IsDoubleStr(c))
                {
                    //双字节字符
                    ii += 2;
                }
                else
                {
                    //单字节字符
                    ii += 1;
                }
                // The first character that pushes the width past i ends the loop. Every earlier
                // character was appended, so ss holds exactly n characters, and removing index n-1
                // drops the last kept one to make room for extStr. Example: "测试abcd", i=3, extStr
                // "..." keeps "测", then drops it and returns "...".
                if(ii <= i)
                {
                    //没有超过截取长度
                ss.Append(c);
                }
                else
                {
                    //超过截取长度
                    if (extStr != "")
                    {
                        //去掉截取字符串最后一个字符并加上extStr
                        if (n > 0) ss.Remove(n - 1, 1);
                        ss.Append(extStr);
                    }
                    break;
                }
            }
            //返回截取后的字符串
            return ss.ToString().Trim();
        }
        /// <summary>
        /// 截取字符串
        /// </summary>
        /// <param name="s">截取原始字符串</param>
        /// <param name="i">截取长度(单位Byte，一个汉字 = 2 byte)</param>
        /// <returns></returns>
        public static string Left(string s, int i)
        {
            return Left(s, i, "");
        }
        /// <summary>
        /// 截取字符串
        /// </summary>
        /// <param name="s">截取原始字符串</param>
        /// <returns></returns>
        public static string Left(string s)
        {
            return Left(s, 36, "...");
        }
        /// <summary>
        /// Html字符串截取
        /// </summary>
        /// <param name="s">截取原始字符串</param>
        /// <param name="i">截取长度(单位Byte，一个汉字 = 2 byte)</param>
        /// <returns></returns>
        public static string HtmlLeft(string s, int i)
        {
            if (string.IsNullOrEmpty(s)) return "";
            s = Regex.Replace(s, "<[^>]*>", "");
            s = HttpUtility.HtmlEncode(s).Trim();
            s = Regex.Replace(s, "\\s+", " ");
            // The first cut measures the encoded text, where an entity such as &amp; has width 5.
            // The second cut measures the decoded text with the same limit and no suffix.
            s = Left(s, i);
            s = Left(HttpUtility.HtmlDecode(s), i, "");
            return s;
        }
        /// <summary>
        /// 字节字符串截取
        /// </summary>
        /// <param name="s">截取原始字符串</param>
        /// <param name="i">截取长度(单位字符，一个汉字 = 1 char)</param>
        /// <returns></returns>
        public static string CharLeft(string s, int i)
        {
            // Counts chars, not width; a null s throws.
            if (s.Length > i)
            {
                return s.Substring(0, i);
            }
            else
            {
                return s;
            }
        }

        /// <summary>
        /// 字节字符串右侧截取
        /// </summary>
        /// <param name="s">截取原始字符串</param>
        /// <param name="i">截取长度(单位字符，一个汉字 = 1 char)</param>
        /// <returns></returns>
        public static string CharRight(string s, int i)
        {
            if (s.Length > i)
            {
                return s.Substring(s.Length - i);
            }
            else
            {
                return s;
            }
        }

        /// <summary>
        /// 判断字符串的长度
        /// </summary>
        /// <param name="s">原始字符串</param>     
        /// <returns></returns>
        public static int Len(string s)
        {
            //字符串长度
            int l = s.Length;
            //已截取长度
            int ii = 0;

            for (int n = 0; n < l; n++)
            {
                char c = s[n];
                if (IsDoubleStr(c))
                {
                    //双字节字符
                    ii += 2;
                }
                else
                {
                    //单字节字符
                    ii += 1;
                }
            }
            return ii;
        }
        /// <summary>
        /// string类型的分行
        /// </summary>
        /// <param name="s">原始字符串</param>
        /// <param name="i">分行的长度(单位Byte，一个汉字 = 2 byte)</param>
        /// <param name="minPer">最低换行比率(默认0.6666)</param>
        /// <returns></returns>
        public static string LineWrap(string s, int i,float minPer)
        {
            int len = Len(s);
            // Example with i=10 and minPer 0.6666: width 9 is returned as is. Width 17 leaves a
            // last line of 7 > 6.666, so it is also returned as is. Width 25 leaves 5, so it is
            // wrapped.
            if (len < i || len % (i * 1.00f) > i * minPer) return s;//小于规定行宽或者最低换行比率,不切割
            int n = (int)Math.Ceiling(len * 1.00 / i);
            // For width 25: n = ceil(2.5) = 3 and avg = (int)(25 / 2.6666) = 9, so two pieces of
            // width up to 9 are cut, each followed by "<br>", and the rest forms the last line.
            int avg = (int)(len * 1.00f / (n + minPer - 1));
            string result = "";
            for (int j = 1; j < n; j++)
            {
                string temp = Left(s, avg);
                result += temp;
                result += "<br>";
                // Left trims the piece, so the rest starts after where the piece stands in s.
                s = s.Substring(s.IndexOf(temp, StringComparison.Ordinal) + temp.Length);
            }
            result += s;

            return result;
        }

        /// <summary>
        /// string类型的分行
        /// </summary>
        /// <param name="s">原始字符串</param>
        /// <param name="i">分行的长度(单位Byte，一个汉字 = 2 byte)</param>
        /// <param name="minPer">最低换行比率(默认0.6666)</param>
        /// <param name="format">是否去掉html标签</param>
        /// <returns></returns>
        public static string LineWrap(string s, int i, float minPer, bool format)
        {
            if (!format) return LineWrap(s, i, minPer);
            string temp = Regex.Replace(s, "<[^>]*>", "");
            // The tag-free text is wrapped and swapped back into s. When tags sit inside the text,
            // the stripped text is not a substring of s and s comes back unchanged.
            return s.Replace(temp, LineWrap(temp, i, minPer));
        }
        /// <summary>
        /// string类型的分行
        /// </summary>
        /// <param name="s">原始字符串</param>
        /// <param name="i">分行的长度(单位Byte，一个汉字 = 2 byte)</param>
        /// <returns></returns>
        public static string LineWrap(string s, int i)
        {
            return LineWrap(s, i, 0.6666f);
        }

        /// <summary>
        /// string类型的分行
        /// </summary>
        /// <param name="s">原始字符串</param>
        /// <param name="i">分行的长度(单位Byte，一个汉字 = 2 byte)</param>
        /// <param name="format">是否去掉html标签</param>
        /// <returns></returns>
        public static string LineWrap(string s, int i, bool format)
        {
            return LineWrap(s, i, 0.6666f, format);
        }

    }
}
