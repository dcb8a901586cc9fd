/*
 * Base RecyclerView adapter for rows that contain a swipe layout. Every swipe-state call is
 * forwarded to one SwipeItemRecyclerMangerImpl built with this adapter. That manager records open
 * positions and the layouts it has bound. Subclasses supply the row views and the swipe layout's
 * view id for each position.
 */
using System;
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Utils.RecyclerSwipeLayout.Implements;
using Com.Norderel.Swipe;
using Java.Lang;
using static Com.Norderel.Swipe.SwipeLayout;
using Com.Norderel.Swipe.Interfaces;
using Com.Norderel.Swipe.Util;
using Object = Java.Lang.Object;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;
using View = Android.Views.View;
using ViewGroup = Android.Views.ViewGroup;
using Attributes = TellaRa.Droid.Utils.RecyclerSwipeLayout.Util.Attributes;
using TellaRa.Droid.Utils.RecyclerSwipeLayout.Interfaces;

namespace TellaRa.Droid.Utils.RecyclerSwipeLayout.Adapters
{
    public abstract class RecyclerSwipeAdapter : RecyclerView.Adapter, SwipeAdapterInterface
    {
        public abstract override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position);

        public abstract override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

        /// <summary>
        /// Created in the constructor and never replaced. Its constructor throws
        /// IllegalArgumentException if this adapter isn't an ISwipeAdapterInterface.
        /// </summary>
        public SwipeItemRecyclerMangerImpl mItemManger { get; }

        public RecyclerSwipeAdapter()
        {
            mItemManger = new SwipeItemRecyclerMangerImpl(this);
        }

        /// <summary>
        /// View id of the SwipeLayout inside the row at this position. The manager finds the layout
        /// by this id and also uses it as the key for the layout's tag.
        /// </summary>
        public abstract int GetSwipeLayoutResourceId(int position);

        public void NotifyDatasetChanged()
        {
               NotifyDataSetChanged();
        }

        public void CloseAllExcept(SwipeLayout layout)
        {
            mItemManger.CloseAllExcept(layout);
        }

        public void CloseAllItems()
        {
            mItemManger.CloseAllItems();
        }

        public void CloseItem(int position)
        {
            mItemManger.CloseItem(position);
        }

        public bool IsOpen(int position)
        {
            return mItemManger.IsOpen(position);
        }

        public void OpenItem(int position)
        {
            mItemManger.OpenItem(position);
        }

        public void RemoveShownLayouts(SwipeLayout layout)
        {
            mItemManger.RemoveShownLayouts(layout);
        }

        public Attributes.Mode Mode
        {
            get { return mItemManger.Mode; }
            // Setting the mode clears every recorded open position and forgets all tracked
            // layouts.
            set { mItemManger.Mode = value; }
        }

        /// <summary>
        /// Returns a copy. In Single mode it holds exactly one element, which is -1 when no row is
        /// open.
        /// </summary>
        public IList<Integer> OpenItems
        {
            get { return mItemManger.OpenItems; }
        }

        public IList<SwipeLayout> OpenLayouts
        {
            get { return mItemManger.OpenLayouts; }
        }
    }
}
