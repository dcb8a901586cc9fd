/*
 * Binds a list of navigation items to a RecyclerView of menu rows and tracks which item is
 * selected. The selection is held in a static property, so every adapter instance shares it and it
 * outlives any one adapter. The constructor sets it to the first item only when nothing is
 * selected yet. Binding highlights the row whose Id matches the selection, and a click updates the
 * selection and passes the item to OnItemClickedDelegate.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.DTOs;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.AulaMainPage;
using Object = Java.Lang.Object;
using System.Collections.Generic;
using System.Threading;
using AndroidX.Core.Content;

namespace TellaRa.Droid.Activities.Menu
{
    public class MoreMenuAdapter : RecyclerView.Adapter
    {
        private readonly Context _context;
        private readonly List<BottomNavigationItemDTO> _bottomNavigationItemDtOs;
        /// <summary>
        /// One semaphore is handed to every view holder, so their icon loads run one at a time.
        /// </summary>
        private readonly SemaphoreSlim _loadingImageSemaphoreSlim = new (1);
        private readonly HandlingStressClickHelper _stressClickHelper = new ();

        public EventHandler<BottomNavigationItemDTO> OnItemClickedDelegate;

        public static AbstractMainPageBottomBarData SelectedItem { get; set; }

        public MoreMenuAdapter(Context context, List<BottomNavigationItemDTO> bottomNavigationItemDtos)
        {
            _context = context;
            // A null list becomes an empty one, so ItemCount and the Any checks never dereference
            // null.
            _bottomNavigationItemDtOs = bottomNavigationItemDtos ?? new List<BottomNavigationItemDTO>();
            if (_bottomNavigationItemDtOs.Any() && SelectedItem == null)
            {
                SelectedItem = _bottomNavigationItemDtOs[0];
            }
        }

        public override int ItemCount => _bottomNavigationItemDtOs.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (!_bottomNavigationItemDtOs.Any() || (position > _bottomNavigationItemDtOs.Count))
            {
                return;
            }
            var item = _bottomNavigationItemDtOs[position];
            var vh = holder as MoreMenuViewHolder;
            holder.ItemView.Click += (obj, args) => OnItemClicked(vh);
            var isSelected = item.Id == SelectedItem.Id;
            // If the stored selection opens a browser, no row is highlighted, because every row's
            // flag is forced to false.
            if (IsOpeningBrowser(SelectedItem))
            {
                isSelected = false;
            }
            vh?.UpdateData(item, isSelected, position, _loadingImageSemaphoreSlim);
        }

        private void OnItemClicked(MoreMenuViewHolder vh)
        {
            if (!_bottomNavigationItemDtOs.Any())
            {
                return;
            }
            // The item index comes from the holder's Position, which UpdateData sets on every
            // bind. A recycled holder therefore resolves to the item it currently shows.
            _stressClickHelper.Run(delegate
            {
                var itemData = _bottomNavigationItemDtOs[vh.Position];
                // Items that open a browser still go to the delegate, but they never become the
                // selection, so the highlight stays where it was.
                if (!IsOpeningBrowser(itemData))
                {
                    SelectedItem = itemData;
                }
                OnItemClickedDelegate?.Invoke(vh.ItemView, itemData);
            });
        }

        private static bool IsOpeningBrowser(AbstractMainPageBottomBarData selectedItem)
        {
            // A null item or a null widget configuration counts as not opening a browser.
            return selectedItem?.WidgetConfigurationDto?.ShouldOpenBrowser == true;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context)?.Inflate(Resource.Layout.more_menu, parent, false);
            var vh = new MoreMenuViewHolder(itemView);
            return vh;
        }
    }
}
