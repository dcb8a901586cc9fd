/*
 * A vertical RecyclerView that shows selectable items through SelectionListAdapter and lets its
 * owner veto a selection. A row click reaches OnRowClick, which awaits OnBeforeItemSelected when
 * it has subscribers. Only when that yields true does the adapter mark the item and OnItemSelected
 * fire. SetData replaces the adapter's groups and redraws, and GetSelections reads the selected
 * items back from those groups.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using AndroidX.RecyclerView.Widget;
using TellaRa.CustomViews.SelectionTableView;
using TellaRa.Droid.CustomViews;
using TellaRa.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace TellaRa.Droid.Views.SelectionListView
{
    public class SelectionListView : RecyclerView
    {
        private SelectionListAdapter _selectionListAdapter;

        public event Action<ISelection> OnItemSelected;
        public event OnBeforeItemSelectedDelegate OnBeforeItemSelected;

        public SelectionListView(Context context) : base(context) { Init(); }

        public SelectionListView(Context context, IAttributeSet attrs) : base(context, attrs) { Init(); }

        private void Init()
        {
            _selectionListAdapter = new SelectionListAdapter(Context);
            _selectionListAdapter.OnItemClickEvent += OnRowClick;
            SetAdapter(_selectionListAdapter);
            OutOfBoundCatchingLinearLayoutManager lm = new OutOfBoundCatchingLinearLayoutManager(Context, LinearLayoutManager.Vertical, false);
            SetLayoutManager(lm);
        }
      
        /// <summary>
        /// With no OnBeforeItemSelected subscriber, the click is accepted. With several
        /// subscribers, invoking the multicast delegate returns only the last handler's task, so
        /// that handler decides.
        /// </summary>
        private async void OnRowClick(ISelection obj)
        {
            var safeToBeSelected = true;
            if (OnBeforeItemSelected is not null)
            {
                safeToBeSelected = await OnBeforeItemSelected?.Invoke(obj);
            }

            if (safeToBeSelected)
            {
                _selectionListAdapter.OnItemClick(obj);
                OnItemSelected?.Invoke(obj);
            }
        }


        /// <summary>
        /// A flat list is first mapped into groups by MapOldData. ToList throws when data is null.
        /// </summary>
        public void SetData(IEnumerable<ISelection> data) => SetData(SelectionTableDataGroup<ISelection>.MapOldData(data.ToList()));

        public void SetData(List<SelectionTableDataGroup<ISelection>> data)
        {
            // The list is stored by reference, so later changes the caller makes to it show up at
            // the next redraw.
            _selectionListAdapter.SelectionData = data;
            _selectionListAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// The query is lazy and reflects the selection state at the moment it is enumerated.
        /// </summary>
        public IEnumerable<ISelection> GetSelections() => _selectionListAdapter.SelectionData.SelectMany(x => x).Where(x => x.IsSelected);

        public delegate Task<bool> OnBeforeItemSelectedDelegate(ISelection obj);
    }
}
