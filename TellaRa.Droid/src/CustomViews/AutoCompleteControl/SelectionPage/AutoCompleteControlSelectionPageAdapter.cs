/*
 * A sectioned RecyclerView adapter for the selection page. Counts, cell creation, cell binding and
 * row taps are forwarded to the delegate given in Setup, which must be called before the adapter
 * is attached. Section headers are built here. Each header shows whether all of its items are
 * selected, and it hides the highlight stripe when selecting the whole section makes no sense.
 * Header taps go through a click helper to the delegate's OnSectionClicked.
 */
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.CustomViews.AutoComplete.Models;
using TellaRa.CustomViews.AutoCompleteControl;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Droid.Utils;
using TellaRa.Interfaces;
using TellaRa.ViewModels;

namespace TellaRa.Droid.CustomViews.AutoCompleteControl.SelectionPage;

public class AutoCompleteControlSelectionPageAdapter : RecycleViewSectionAdapter
{
    private HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();
    
    private AutoCompleteControlSelectionPageViewModel _dataModel;
    private AutoCompleteControlSelectionPageDelegate _delegate;

    public void Setup(AutoCompleteControlSelectionPageViewModel dataModel, AutoCompleteControlSelectionPageDelegate @delegate)
    {
        _dataModel = dataModel;
        _delegate = @delegate;
    }

    public override int SectionCount()
    {
        return _delegate.NbSections;
    }

    public override int ItemsInSectionCount(int section)
    {
        return _delegate.NbCells(section);
    }

    protected override RecyclerView.ViewHolder OnCreateViewHolderForCell(ViewGroup parent, int viewType)
    {
        var controlViewHolder = _delegate.CreateAutoCompleteCell(parent, viewType);
        // Every cell's tap is routed to the delegate together with this adapter, so the delegate
        // can redraw.
        controlViewHolder.OnRowSelected += OnRowSelected;
            
        return controlViewHolder;
    }

    private async void OnRowSelected(IndexPath indexPath, AutocompleteControlSelectionPageCellViewHolder cell, IControlWithText control)
    {
        _delegate.OnRowSelected(this, cell, indexPath);
    }
        
    protected override RecyclerView.ViewHolder OnCreateViewHolderForSection(ViewGroup parent, int viewType)
    {
        var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.AutocompleteControlSelectionPageSectionCell, parent, false);
        var viewHolder = new AutocompleteControlSelectionPageSectionViewHolder(view);
        // The section index is read from the holder at click time, so it is correct after
        // recycling.
        view.Click += (_, _) =>
        {
            _stressClickHelper.Run(() =>
            {
                _delegate.OnSectionClicked(viewHolder.Section, this,  _dataModel.SingleSelection);
            });
        };
        return viewHolder;
    }

    protected override void OnBindViewHolderForCell(RecyclerView.ViewHolder holder, IndexPath indexPath)
    {
        _delegate.BindViewHolderForCell(holder, indexPath);
    }

    /// <summary>
    /// A header shows as checked when every item in the section is in SelectedData. An empty
    /// section counts as checked, because All is true for no items. The stripe is hidden for a
    /// section of 0 or 1 items, in single selection, or on recipient search when no
    /// RecipientViewModel in the section can be selected. For example, three recipients with none
    /// selectable hide the stripe. A section with no RecipientViewModel at all also hides it,
    /// because Any is false.
    /// </summary>
    protected override void OnBindViewHolderForSection(RecyclerView.ViewHolder holder, int section)
    {
        var _selectedData = _dataModel?.SelectedData ?? [];
            
        if (holder is AutocompleteControlSelectionPageSectionViewHolder sectionViewHolder)
        {
            var allDataSelectable = true;
            var targetGroup = _dataModel.Data[section];
            var targetData = targetGroup.Data.OfType<RecipientViewModel>().ToList();
            if (_dataModel is SearchRecipientsAutoCompleteControlSelectionPageViewModel searchRecipientModel)
            {
                allDataSelectable = targetData.Any(x => x.IsAbleToSelect(searchRecipientModel.SearchRecipientConfig));
            }
                
            var sectionName = targetGroup.Name;
            var hideHighLightStripe = targetGroup.Data.Count() <= 1 || _dataModel.SingleSelection || !allDataSelectable;

            sectionViewHolder.Update(sectionName, section, _dataModel.Data[section].Data.All(x => _selectedData.Contains(x)), hideHighLightStripe);
        }
    }

    protected IControlWithText GetItem(IndexPath row)
    {
        return _dataModel.GetItem(row);
    }
}
