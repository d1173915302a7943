/*
 * Describes export column headers: each item pairs a field name and optional display format with a
 * label, and labels left empty can be filled from a positional default list or from the field name
 * itself.
 */
using System.Collections.Generic;

namespace GARDENOR.MVC.Utility
{
    /// <summary>
    /// 表头项
    /// </summary>
    public class ExcelHeaderItem
    {
        /// <summary>
        /// 字段名
        /// </summary>
        public string FiledName { get; set; }
        /// <summary>
        /// 显示格式，如 yyyy-MM-dd
        /// </summary>
        public string FiledFormat { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        public string Label { get; set; }
    }

    /// <summary>
    /// 表头
    /// </summary>
    public class ExcelHeader
    {
        /// <summary>
        /// 表头项
        /// </summary>
        public List<ExcelHeaderItem> Items { get; } = new List<ExcelHeaderItem>();

        private List<string> _DefaultLabels = new List<string>();
        /// <summary>
        /// 默认标题，按位置对应表头项
        /// </summary>
        public List<string> DefaultLabels
        {
            get { return _DefaultLabels; }
            // Assigning null stores an empty list, so TryUseDefaultLabels can read Count without a
            // null check.
            set { _DefaultLabels = value ?? new List<string>(); }
        }

        /// <summary>
        /// 没有标题的表头项使用同位置的默认标题，没有默认标题时使用字段名
        /// </summary>
        public void TryUseDefaultLabels()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (string.IsNullOrEmpty(Items[i].Label))
                {
                    // Example: items Name and Day with no labels and DefaultLabels ["姓名"] end up
                    // labelled "姓名" and "Day".
                    Items[i].Label = i < DefaultLabels.Count ? DefaultLabels[i] : Items[i].FiledName;
                }
            }
        }

        /// <summary>
        /// 设置表头
        /// </summary>
        /// <param name="Labels">标题</param>
        /// <param name="FiledNamesAndFormats">字段名，可加“|格式”，如 考试时间|yyyy-MM-dd</param>
        public void Set(string[] Labels, string[] FiledNamesAndFormats)
        {
            // Earlier items are dropped, so each call replaces the whole header.
            Items.Clear();
            for (int i = 0; i < FiledNamesAndFormats.Length; i++)
            {
                // The split yields at most two parts, so only the first '|' separates;
                // "时间|yyyy-MM-dd|x" gives the format "yyyy-MM-dd|x".
                string[] parts = FiledNamesAndFormats[i].Split(new char[] { '|' }, 2);
                // When fewer labels than fields are given, the remaining items get a null Label
                // for TryUseDefaultLabels to fill; extra labels are ignored.
                Items.Add(new ExcelHeaderItem()
                {
                    FiledName = parts[0],
                    FiledFormat = parts.Length > 1 ? parts[1] : null,
                    Label = i < Labels.Length ? Labels[i] : null
                });
            }
        }
    }
}
