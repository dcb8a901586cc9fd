/*
 * The contract between the selection page adapter and a page-specific delegate. It covers section
 * and cell counts, cell creation and binding, and reactions to row and section taps. By default
 * the reactions just redraw, and section taps are ignored in single selection. The generic
 * subclass binds a typed view model and counts from its Data.
 */
using System.Linq;
using AndroidX.RecyclerView.Widget;
using TellaRa.CustomViews.AutoCompleteControl;
using TellaRa.ViewModels;

namespace TellaRa.Droid.CustomViews.AutoCompleteControl.SelectionPage;

public abstract class AutoCompleteControlSelectionPageDelegate
{
    /// <summary>
    /// Set by the activity after the adapter is built. Subclasses that redraw outside a passed
    /// adapter rely on it.
    /// </summary>
    public RecyclerView.Adapter Adapter { get; set; }
    
    public abstract int NbCells(int section);
    public abstract int NbSections { get; }
    
    public abstract AutocompleteControlSelectionPageCellViewHolder CreateAutoCompleteCell(Android.Views.ViewGroup parent, int viewType);
    public abstract void BindViewHolderForCell(RecyclerView.ViewHolder holder, IndexPath indexPath);

    public virtual void OnRowSelected(RecyclerView.Adapter adapter, RecyclerView.ViewHolder holder,
        IndexPath indexPath)
    {
        adapter.NotifyDataSetChanged();
    }
    
    public virtual void OnSectionClicked(int section, RecyclerView.Adapter adapter, bool isSingleSelection)
    {
        if (isSingleSelection)
            return;

        adapter.NotifyDataSetChanged();
    }
}

public abstract class AutoCompleteControlSelectionPageDelegate<TAutoCompleteControlViewModel>(TAutoCompleteControlViewModel viewModel)
    : AutoCompleteControlSelectionPageDelegate
    where TAutoCompleteControlViewModel : AutoCompleteControlSelectionPageViewModel
{
    public TAutoCompleteControlViewModel ViewModel { get; } = viewModel;

    public override int NbCells(int section)
    {
        return ViewModel.Data[section].Data.Count();
    }

    /// <summary>
    /// Null Data gives 0 sections, so the list stays empty.
    /// </summary>
    public override int NbSections => ViewModel.Data?.Count() ?? 0;
}
