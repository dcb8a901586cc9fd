/*
 * Shows a list of notification module cells in a RecyclerView and, on the clear action, hands the
 * selected cells to the clear-notification view model. SetData must run before
 * OnClearNotifications, because that handler reads both the stored view model and the stored
 * module list.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.RemotePushNotifications;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.Droid.Activities.UserProfile.NotificationSettings
{
    public class ClearNotificationsModulesAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Starts empty so ItemCount reports zero before SetData is called.
        /// </summary>
        private List<ClearNotificationModuleCellViewModel> _modules = [];
        private readonly HandlingStressClickHelper _stressClickHelper = new();
        private ClearNotificationViewModel _clearNotificationVm;

        public override int ItemCount => _modules?.Count ?? 0;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vh = (ModuleViewHolder)holder;
            vh.SetData(this, _modules[position], position);
        }

        public void SetData(ClearNotificationViewModel clearNotificationViewModel,
            List<ClearNotificationModuleCellViewModel> modules)
        {
            _clearNotificationVm = clearNotificationViewModel;
            // Keeps the caller's list reference, not a copy, so OnClearNotifications reads
            // whatever Selected values the items hold when the click happens.
            _modules = modules;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var inflater = LayoutInflater.From(parent.Context);
            var itemView = inflater?.Inflate(Resource.Layout.cell_clear_notification_module, parent, false);

            var moduleViewHolder = new ModuleViewHolder(itemView);

            return moduleViewHolder;
        }

        public void OnClearNotifications(object sender, EventArgs e)
        {
            _stressClickHelper.Run(() =>
            {
                // Takes every cell view model whose Selected is true; if none are selected, an
                // empty list is still passed on.
                var selectedModuleIds = _modules
                    .Where(x => x.Selected)
                    .ToList();

                // The returned task is not awaited, so the handler returns before clearing
                // finishes.
                _clearNotificationVm.ClearModules(selectedModuleIds).ConfigureAwait(false);
            });
        }
    }
}
