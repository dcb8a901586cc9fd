/*
 * Shows a sorting panel made of an OrderingView, filled with the view model's possible sort types,
 * and a surrounding area that can be tapped. Selection changes inside the ordering view go
 * straight to the view model. A chosen item is passed on to listeners through OnSortChanged, and a
 * tap on the surrounding area raises OnSortShouldBeClosed so the host can dismiss the panel.
 * OnCreateView reads the view model, so it must already have been given through the constructor.
 */
using System;
using System.Linq;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.Fragment.App;
using TellaRa.Droid.CustomViews.OrderingView;
using I18NPortable;
using TellaRa.Interfaces;
using TellaRa.ViewModels.Document.SecureDocument.Overview;

namespace TellaRa.Droid.Activities.Document.SecureDocuments.Overview;

public class SecureDocumentOverviewSortingFragment : Fragment
{
    private DocumentOverviewSortingViewModel _sortingViewModel = null!;

    private ViewGroup _remainingView = null!;

    private OrderingView _orderingView = null!;

    public SecureDocumentOverviewSortingFragment()
    {
    }

    public SecureDocumentOverviewSortingFragment(DocumentOverviewSortingViewModel sortingViewModel)
    {
        _sortingViewModel = sortingViewModel;
    }

    public event Action<ISort>? OnSortChanged;

    public event Action? OnSortShouldBeClosed;

    public override View? OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        View? view = inflater.Inflate(Resource.Layout.fragment_secure_document_overview_ordering, container, false);
        _orderingView = view.FindViewById<OrderingView>(Resource.Id.secure_file_sorting_fragment_ordering_view);
        // OfType<ISort>() leaves out any possible sort type that does not implement ISort, so such
        // entries never reach the ordering view.
        _orderingView.SetData(_sortingViewModel.PossibleSortTypes.OfType<ISort>().ToList());
        _orderingView.OnSortSelectionChanged += _sortingViewModel.OnSortSelectionChanged;
        _remainingView = view.FindViewById<ViewGroup>(Resource.Id.securefile_sorting_fragment_remaining_view);
        // The tappable area outside the list has no text of its own, so this translated
        // description is what accessibility services read out for it.
        _remainingView.ContentDescription = "ACCESS_CLOSE".Translate();
        _orderingView.OnFilterItemChosenDelegate += OnFilterItemChosen;
        _remainingView.Click += OnRemainingViewClicked;
        return view;
    }

    private void OnRemainingViewClicked(object? sender, EventArgs e)
    {
        OnSortShouldBeClosed?.Invoke();
    }

    private void OnFilterItemChosen(ISort sortData)
    {
        OnSortChanged?.Invoke(sortData);
    }
}
