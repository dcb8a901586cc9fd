/*
 * Two delegates that drive the recipient search screens on Android. The result-table delegate
 * opens the group membership screen when a group row or a role-grouping row is chosen. The
 * selection delegate feeds the selection page's RecyclerView from the view model's RowsCal: row
 * counts, per-row level and item, selection, expanding and collapsing child rows, and selecting a
 * whole section. Every change of selection or expansion ends with a full NotifyDataSetChanged. Row
 * taps arrive from the adapter, and expand-button taps arrive from each cell's OnRelationClicked
 * event.
 */
using Android.Content;
using TellaRa.CustomViews.AutoCompleteControl;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Droid.Activities.Groups;
using TellaRa.Droid.CustomViews.AutoCompleteControl.SelectionPage;
using TellaRa.Interfaces;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Groups;

namespace TellaRa.Droid.CustomViews.AutoCompleteControl.SearchRecipient;

/// <summary>
/// Only two row types open a screen, and any other IControlWithText is ignored. A group row opens
/// membership with a null second argument. A role-grouping row passes its PortalRole.
/// </summary>
public class SearchRecipientAutoCompleteControlResultTableDelegate(Context context) : ResultTable.AutoCompleteControlResultTableDelegate(context)
{
    public override void OnRowSelected(IControlWithText controlWithText)
    {
        if(controlWithText is GroupRecipientViewModel groupRecipientViewModel)
        {
            Context.StartActivity(GroupMembershipActivity.NewIntent(Context,
                new GroupMembershipViewModel(groupRecipientViewModel.GroupId, null)));
        }
        else if (controlWithText is RecipientRoleGroupingViewModel searchRecipientViewModel)
        {
            Context.StartActivity(GroupMembershipActivity.NewIntent(Context,
                new GroupMembershipViewModel(
                    searchRecipientViewModel.GroupId,
                    searchRecipientViewModel.PortalRole)));
        }
    }
}

public class SearchRecipientAutoCompleteControlSelectionDelegate(SearchRecipientsAutoCompleteControlSelectionPageViewModel viewModel, bool forceLoadRecipients = false)
    : AutoCompleteControlSelectionPageDelegate<SearchRecipientsAutoCompleteControlSelectionPageViewModel>(viewModel)
{
    /// <summary>
    /// Null whenever ViewModel is null. Counts, levels and items for this page come from this
    /// calculation rather than from ViewModel.Data.
    /// </summary>
    private SearchRecipientRowsCalculation _rowsCal => ViewModel?.RowsCal;

    /// <summary>
    /// Overrides the base count of ViewModel.Data[section].Data, so the RecyclerView sizes each
    /// section from RowsCal, which also reports each row's level.
    /// </summary>
    public override int NbCells(int section)
    {
        return _rowsCal.GetRowsInSection(section);
    }

    /// <summary>
    /// If the view model says the tap should toggle expansion, it does that instead. Otherwise it
    /// may first load the row's children, then asks the view model to select the row. A non-null
    /// answer updates and announces the accessibility state. The cast at the first check runs only
    /// when forceLoadRecipients is true, because &amp;&amp; short-circuits.
    /// </summary>
    public override async void OnRowSelected(AndroidX.RecyclerView.Widget.RecyclerView.Adapter adapter, AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder,
        IndexPath indexPath)
    {
        if (!ViewModel.ShouldOverrideRowSelectedForExpand(indexPath))
        {
            if (forceLoadRecipients && ((SearchRecipientCellViewHolder)holder).IsExpendable)
            {
                await ViewModel.LoadExpandableForIndex(indexPath);
            }
            
            var isAbleToSelect = await ViewModel.RowSelected(indexPath);

            // RowSelected returns a nullable bool. Null skips the accessibility update, but the
            // redraw below still runs.
            if (isAbleToSelect is { } ableToSelect)
            {
                var controlWithText = ViewModel.GetItem(indexPath);
                // Checked after the awaits. If no item exists at the index, the method returns
                // before NotifyDataSetChanged.
                if (controlWithText is null)
                {
                    return;
                }

                if (holder is SearchRecipientCellViewHolder searchRecipientCellViewHolder)
                {
                    searchRecipientCellViewHolder.OnAccessbilityChanged(controlWithText.Text, ableToSelect);
                }

                holder.ItemView.SendAccessibilityEvent(Android.Views.Accessibility.EventTypes.ViewSelected);
            }

            adapter.NotifyDataSetChanged();
        }
        else
        {
            OnExpandingButtonClicked((SearchRecipientCellViewHolder)holder);
        }
    }

    public override void BindViewHolderForCell(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, IndexPath indexPath)
    {
        if (holder is not SearchRecipientCellViewHolder searchRecipientCellHolder)
        {
            return;
        }

        // Falls back to the Recipient level when RowsCal is missing. The level's integer value
        // becomes the indent below.
        var lvl = _rowsCal?.GetLevel(indexPath) ?? SearchRecipientLevel.Recipient;
        var data = _rowsCal?.GetItem(indexPath); 
            
        // The holder is left untouched, so a recycled holder keeps what it last showed.
        if (data is null || ViewModel?.SearchRecipientConfig is null)
        {
            return;
        }
            
        searchRecipientCellHolder.UpdateRawData(data.Text, data, indexPath, ViewModel.CheckIfDataIsSelected(data) );
        searchRecipientCellHolder.SetIsAbleToSelect(data, ViewModel.SearchRecipientConfig);
        // A null LastQuery becomes an empty string, so no substring is bolded.
        searchRecipientCellHolder.BoldSubstrings(ViewModel.LastQuery ?? string.Empty);
        searchRecipientCellHolder.SetIndent((int)lvl);
    }

    public override AutocompleteControlSelectionPageCellViewHolder CreateAutoCompleteCell(Android.Views.ViewGroup parent, int viewType)
    {
        // Each holder gets the config and the expand handler once, at creation. Recycled holders
        // rebind data but keep this subscription.
        var view = new SearchRecipientCellViewHolder(Android.Views.LayoutInflater.From(parent.Context).Inflate(Resource.Layout.AutocompleteControlSelectionPageSearchRecipientCell, parent, false));
        view.SetConfig(ViewModel.SearchRecipientConfig);
        view.OnRelationClicked += OnExpandingButtonClicked;

        return view;
    }

    /// <summary>
    /// Toggles a row's children. An expanded row is cleared at once. A collapsed row shows the
    /// cell's spinner while LoadExpandableForIndex runs for the holder's current IndexPath. Redraws
    /// go through the Adapter property the activity sets, not through a passed adapter.
    /// </summary>
    private async void OnExpandingButtonClicked(SearchRecipientCellViewHolder viewHolder)
    {
        if (viewHolder is null || viewHolder.Data is null)
        {
            return;
        }

        var viewModel = viewHolder.Data;

        if (viewModel.Expanding)
        {
            viewModel.ClearExpandable();
        }
        else
        {
            viewHolder.StartLoading();
            await ViewModel.LoadExpandableForIndex(viewHolder.IndexPath);
            viewHolder.StopLoading();
        }
        
        Adapter.NotifyDataSetChanged();
    }

    /// <summary>
    /// Taps on a section header do nothing in single selection. Otherwise the view model marks the
    /// whole section.
    /// </summary>
    public override void OnSectionClicked(int section, AndroidX.RecyclerView.Widget.RecyclerView.Adapter adapter, bool isSingleSelection)
    {
        if(isSingleSelection) return;
        
        ViewModel.SetSectionSelected(section);
        
        Adapter.NotifyDataSetChanged();
    }
}
