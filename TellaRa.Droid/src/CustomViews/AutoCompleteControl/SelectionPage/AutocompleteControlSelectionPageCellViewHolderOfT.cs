using System;
using Android.Views;
using TellaRa.Droid.Utils;
using TellaRa.Interfaces;
using TellaRa.ViewModels;

namespace TellaRa.Droid.CustomViews.AutoCompleteControl.SelectionPage;

/// <summary>
/// Row view holder bound to one item: a tap on the row raises OnRowSelected with the bound index
/// path and item, and the check image shows whether the item is selected.
/// </summary>
public abstract class AutocompleteControlSelectionPageCellViewHolder<TData> : AutocompleteControlSelectionPageCellViewHolder
    where TData : IControlWithText
{
    private string _text;

    public TData Data { get; private set; }

    protected AutocompleteControlSelectionPageCellViewHolder(View itemView) : base(itemView)
    {
        itemView.Click += (_, _) => OnRowSelected?.Invoke(IndexPath, this, Data);
    }

    protected AutocompleteControlSelectionPageCellViewHolder(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
    {
    }

    public virtual void UpdateRawData(string text, TData data, IndexPath indexPath, bool isSelected)
    {
        _text = text;
        Data = data;
        IndexPath = indexPath;
        TextView.Text = text;
        CheckImage.SetImageResource(isSelected ? Resource.Drawable.icon_only_checked : Resource.Drawable.ic_uncheckbox);
        ItemView.Selected = isSelected;
    }

    /// <summary>
    /// Shows the row text with each occurrence of the query in bold (queries under three
    /// characters highlight nothing).
    /// </summary>
    public void BoldSubstrings(string query)
    {
        TextView.TextFormatted = Utils.Utils.CreateTextBold(_text, query);
    }
}
