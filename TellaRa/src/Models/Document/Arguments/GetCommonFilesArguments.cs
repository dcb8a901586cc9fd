using TellaRa.Enums;
using TellaRa.Enums.Document;

namespace TellaRa.Models.Document.Arguments
{
    public class GetCommonFilesArguments
    {
        public CommonFileSortEnum SortType { get; set; }

        public SortOrderEnum SortOrder { get; set; }

        public int Page { get; set; }

        /// <summary>
        /// The query parameters: the sort field and order as lower-case words, and the page.
        /// </summary>
        public object ToApiObject() => new
        {
            sortType = SortType == CommonFileSortEnum.Title ? "title" : "updatedTime",
            sortOrder = SortOrder == SortOrderEnum.Descending ? "desc" : "asc",
            page = Page
        };
    }
}
