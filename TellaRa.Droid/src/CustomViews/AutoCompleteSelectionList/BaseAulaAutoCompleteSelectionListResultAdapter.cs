/*
 * Base RecyclerView adapter for the list of chosen items. SelectedData is the backing list,
 * ItemCount follows its size, and each row is bound with its item, the item's ToString text and
 * the adapter-wide Removable flag. Subclasses only provide view holders through CreateView. The
 * sealed overrides wire each holder's delete container to raise OnRequestDeleteItem, and removing
 * the item is left to the subscriber.
 */
namespace TellaRa.Droid.CustomViews.AutoCompleteSelectionList
{
    using TellaRa.Droid.CustomViews.AutoComplete.Abstracts;

    using AndroidX.RecyclerView.Widget;

    using Android.Views;

    using System.Collections.Generic;

    using System;

    using TellaRa.CustomViews.AutoCompleteControl;

    public abstract class BaseAulaAutoCompleteSelectionListResultAdapter<TData> : RecyclerView.Adapter
    {
        /// <summary>
        /// The owning view adds to, removes from and replaces the contents of this public list,
        /// then calls the matching Notify method.
        /// </summary>
        public List<TData> SelectedData = new();
        public int? CustomHeight { get; set; } = null;

        /// <summary>
        /// When false, every row hides its delete controls, whatever each item's own setting.
        /// </summary>
        public bool Removable { get; set; } = true; 

        public event Action<TData> OnRequestDeleteItem;

        public BaseAulaAutoCompleteSelectionListResultAdapter() : base()
        {
        }

        public sealed override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            ((BaseAulaAutoCompleteSelectionListResultViewHolder<TData>)holder).BindData(SelectedData[position], SelectedData[position].ToString(), Removable);
        }

        public sealed override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var viewHolder = CreateView(parent, viewType);
            // The handler reads viewHolder.Data when the click happens, so a recycled holder
            // reports the item it was last bound to.
            viewHolder.DeleteContainerLayout.Click += delegate { OnCloseBtnClick(viewHolder.Data); };
            viewHolder.DeleteContainerLayout.ContentDescription = AutoCompleteControlSelectionPageViewModel.DeleteAccessbilityText;
            return viewHolder;
        }

        private void OnCloseBtnClick(TData obj)
        {
            OnRequestDeleteItem?.Invoke(obj);
        }

        public override int ItemCount => SelectedData.Count;

        public abstract BaseAulaAutoCompleteSelectionListResultViewHolder<TData> CreateView(ViewGroup parent, int viewType);
    }
}
