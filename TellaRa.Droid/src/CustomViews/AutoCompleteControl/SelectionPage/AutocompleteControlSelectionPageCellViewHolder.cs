/*
 * The base holder for selection page cells. It records the cell's IndexPath and exposes an
 * OnRowSelected action that the adapter subscribes when it creates the cell. Subclasses supply the
 * text and check-mark views. The IntPtr constructor is the one the Android runtime uses when it
 * wraps an existing Java object.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Interfaces;
using TellaRa.ViewModels;

namespace TellaRa.Droid.CustomViews.AutoCompleteControl.SelectionPage;

public abstract class AutocompleteControlSelectionPageCellViewHolder : RecyclerView.ViewHolder
{
    public IndexPath IndexPath { get; protected set; }
    public Action<IndexPath, AutocompleteControlSelectionPageCellViewHolder, IControlWithText> OnRowSelected;

    protected abstract TextView TextView { get; }
    protected abstract ImageView CheckImage { get; }

    public AutocompleteControlSelectionPageCellViewHolder(View itemView) : base(itemView)
    {
    }

    protected AutocompleteControlSelectionPageCellViewHolder(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
    {
    }
}
