using System.Collections.Generic;
using System.Linq;
using TellaRa.CustomViews.AutoComplete.Models;
using TellaRa.ViewModels;

namespace TellaRa.CustomViews.AutoCompleteControl.SearchRecipients
{
    /// <summary>
    /// Lays the search sections out as rows: each result is followed by the rows it expanded into,
    /// depth first, so a section has more rows than results while anything is expanded.
    /// </summary>
    public class SearchRecipientRowsCalculation
    {
        public List<IAutoCompleteGroupData<ISearchRecipientCellData>> Data { get; set; } = new List<IAutoCompleteGroupData<ISearchRecipientCellData>>();

        public int GetRowsInSection(int section)
        {
            return GetRows(section).Count;
        }

        /// <summary>
        /// Null when the section or row is out of range.
        /// </summary>
        public ISearchRecipientCellData GetItem(IndexPath indexPath)
        {
            var row = GetRow(indexPath);
            return row?.Item;
        }

        public SearchRecipientLevel GetLevel(IndexPath indexPath)
        {
            return GetRow(indexPath)?.Level ?? SearchRecipientLevel.Recipient;
        }

        public IndexPath[] GetIndexPathForLevel(int section, SearchRecipientLevel level)
        {
            return GetRows(section)
                .Select((row, index) => (row, index))
                .Where(x => x.row.Level == level)
                .Select(x => new IndexPath(section, x.index))
                .ToArray();
        }

        private RowInfo GetRow(IndexPath indexPath)
        {
            if (indexPath == null)
            {
                return null;
            }
            var rows = GetRows(indexPath.Section);
            return indexPath.Row >= 0 && indexPath.Row < rows.Count ? rows[indexPath.Row] : null;
        }

        private List<RowInfo> GetRows(int section)
        {
            var rows = new List<RowInfo>();
            if (Data == null || section < 0 || section >= Data.Count)
            {
                return rows;
            }
            AddRows(rows, Data[section]?.Data, SearchRecipientLevel.RecipientsCellLevel1);
            return rows;
        }

        private static void AddRows(List<RowInfo> rows, IEnumerable<ISearchRecipientCellData> items, SearchRecipientLevel level)
        {
            foreach (var item in items ?? Enumerable.Empty<ISearchRecipientCellData>())
            {
                if (item == null)
                {
                    continue;
                }
                rows.Add(new RowInfo(item, level));
                // Rows deeper than the last level are shown at the last level's indent.
                if (item.Expanding)
                {
                    var nextLevel = level < SearchRecipientLevel.RecipientsCellLevel3 ? level + 1 : level;
                    AddRows(rows, item.GetExpandableData(), nextLevel);
                }
            }
        }

        private record RowInfo(ISearchRecipientCellData Item, SearchRecipientLevel Level);
    }
}
