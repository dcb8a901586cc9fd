/*
 * Keeps a RecyclerView in step with an observable document collection. The DocumentSource setter
 * moves the CollectionChanged subscription to the new list, and any change of any kind is answered
 * with a full NotifyDataSetChanged posted to the main thread. Subclasses only build the holder,
 * while the base attaches the click and binds the data.
 */
using System;
using System.Collections.Specialized;
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Microsoft.Maui.ApplicationModel;
using TellaRa.Utils;
using TellaRa.ViewModels.Document.SecureDocument.Overview;

namespace TellaRa.Droid.Activities.Document.SecureDocuments.Overview;

/// <summary>
/// Shows the documents of DocumentSource, by default the page view model's list, and redraws
/// whenever that list changes. A tap on a row is reported through OnItemClick.
/// </summary>
public abstract class BaseSecureDocumentOverviewAdapter : RecyclerView.Adapter
{
    protected readonly Context Context;
    protected readonly SecureDocumentOverviewPageViewModel PageViewModel;
    private RangeObservableCollection<SecureDocumentSimpleViewModel> _documentSource;
    public Action<SecureDocumentSimpleViewModel> OnItemClick;

    protected BaseSecureDocumentOverviewAdapter(Context context, SecureDocumentOverviewPageViewModel pageViewModel)
    {
        Context = context;
        PageViewModel = pageViewModel;
        DocumentSource = pageViewModel.Documents;
    }

    public RangeObservableCollection<SecureDocumentSimpleViewModel> DocumentSource
    {
        get => _documentSource;
        set
        {
            // Unsubscribing from the old list stops it from redrawing this adapter after a swap. A
            // null value is replaced by an empty collection, so ItemCount and binding never see
            // null.
            if (_documentSource != null)
                _documentSource.CollectionChanged -= OnDocumentSourceChanged;
            _documentSource = value ?? new RangeObservableCollection<SecureDocumentSimpleViewModel>();
            _documentSource.CollectionChanged += OnDocumentSourceChanged;
            NotifyDataSetChanged();
        }
    }

    public override int ItemCount => DocumentSource.Count;

    /// <summary>
    /// The list is loaded off the main thread, so the redraw is posted to it.
    /// </summary>
    private void OnDocumentSourceChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        MainThread.BeginInvokeOnMainThread(NotifyDataSetChanged);
    }

    protected abstract BaseSecureDocumentRecycleViewHolder CreateViewHolder(ViewGroup parent);

    public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
    {
        var holder = CreateViewHolder(parent);
        // The click reads the holder's document at tap time, since the holder is rebound to other
        // rows. A holder that has not been bound yet (null document) reports nothing.
        holder.ItemView.Click += (_, _) =>
        {
            if (holder.SecureDocumentSimpleVm != null)
                OnItemClick?.Invoke(holder.SecureDocumentSimpleVm);
        };
        return holder;
    }

    public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
    {
        // Because redraws are posted, binding may run with a position past a list that has just
        // shrunk. Such a position is skipped, and the row keeps its old data.
        if (holder is BaseSecureDocumentRecycleViewHolder documentHolder && position < DocumentSource.Count)
            documentHolder.SetData(DocumentSource[position]);
    }
}
