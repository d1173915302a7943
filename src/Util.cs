/*
 * Small string helpers: random alphanumeric codes drawn from one shared Random, and file name and
 * extension pieces cut from a path that may use either slash.
 */
using System;
using System.Text;

namespace GARDENOR.MVC.Utility
{
    /// <summary>
    /// 通用工具
    /// </summary>
    public class Util
    {
        /// <summary>
        /// 共用随机数生成器
        /// </summary>
        public static readonly Random Rand = new Random();

        /// <summary>
        /// 26 upper-case letters, 26 lower-case letters and 10 digits give 62 characters.
        /// </summary>
        private const string Chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        /// <summary>
        /// 生成随机字母与数字
        /// </summary>
        /// <param name="length">长度</param>
        public static string RandChar(int length)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < length; i++)
            {
                // Rand.Next(62) picks an index from 0 to 61, so each character is equally likely.
                sb.Append(Chars[Rand.Next(Chars.Length)]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 获取路径中的文件名（含扩展名），路径分隔符可为 / 或 \
        /// </summary>
        public static string GetFileName(string path, string defaultName)
        {
            if (string.IsNullOrEmpty(path)) return defaultName;
            // LastIndexOfAny returns -1 when there is no separator, so +1 starts at 0 and the
            // whole path is kept; a path ending in a slash gives "" and thus the default.
            string name = path.Substring(path.LastIndexOfAny(new char[] { '/', '\\' }) + 1);
            return name == "" ? defaultName : name;
        }

        /// <summary>
        /// 获取路径中的扩展名（不含点）
        /// </summary>
        public static string GetExtName(string path, string defaultExt)
        {
            string name = GetFileName(path, "");
            int dot = name.LastIndexOf('.');
            // For "a/b.tar.gz" the result is "gz"; "a/b." and "a/b" both give defaultExt.
            return (dot == -1 || dot == name.Length - 1) ? defaultExt : name.Substring(dot + 1);
        }

        /// <summary>
        /// 获取路径中不含扩展名的文件名
        /// </summary>
        public static string GetFileNameWithoutExt(string path, string defaultName)
        {
            string name = GetFileName(path, "");
            int dot = name.LastIndexOf('.');
            // For ".gitignore" the dot is at 0, so the name becomes "" and defaultName is
            // returned.
            if (dot != -1) name = name.Substring(0, dot);
            return name == "" ? defaultName : name;
        }
    }
}
