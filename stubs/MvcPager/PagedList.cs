// Stand-in for MvcPager's PagedList<T> (package MvcPager, not served here): only what
// MySqlUtil.ExecutePaged and MsSqlUtil.ExecutePaged use.
using System.Collections.Generic;

namespace Webdiyer.WebControls.Mvc
{
    /// <summary>
    /// 一页数据，并记录页码、每页条数与总条数
    /// </summary>
    public class PagedList<T> : List<T>
    {
        public PagedList(IEnumerable<T> items, int currentPageIndex, int pageSize, int totalItemCount)
            : base(items)
        {
            CurrentPageIndex = currentPageIndex;
            PageSize = pageSize;
            TotalItemCount = totalItemCount;
        }

        public int CurrentPageIndex { get; set; }

        public int PageSize { get; set; }

        public int TotalItemCount { get; set; }
    }
}
