/*
 * Contract for a message overview page. It handles filter, sort and search-mode changes, loading
 * state, and insertion of cell data for a bundle of messages.
 */
using TellaRa.Enums;
using TellaRa.ViewModels.MessageThreads;

namespace TellaRa.ViewModels.Message;

public interface IMessageOverviewPageViewModel
{
    void OnFilterChanged(FilterAndSortType filter);
    /// <summary>
    /// Sort takes the field and the direction as separate values.
    /// </summary>
    void OnSortChanged(FilterAndSortType sortType, SortOrderEnum sortOrder);
    void OnSearchActiveChanged(bool searchActive);
    void StartLoading();
    void StopLoading();
    void InsertMessagesForBundle(
        List<MessageOverviewCellData> bundleData);
}
