/*
 * Binds a list of child presence entries to RecyclerView rows, inflating each row and passing it
 * the theme used for its colours. Each row's change event is forwarded through the adapter's own
 * OnChildSelectedChange, so one listener set on the adapter hears toggles from every row.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.DataManager;
using TellaRa.Droid.ViewModels.Common;
using TellaRa.ViewModels.Notification;
using static Android.Content.Res.Resources;

namespace TellaRa.Droid.Activities.ComeGo.AbsenceTab
{
    public class AbsenceRegisterRecyclerViewAdapter : RecyclerView.Adapter
    {
        public List<ComeGoConfigurationChildViewModel> Children { get; set; } = new List<ComeGoConfigurationChildViewModel>();

        private Theme _theme;
        public AbsenceRegisterRecyclerViewAdapter(Theme theme)
        {
            _theme = theme;
        }

        /// <summary>
        /// A null Children list counts as zero rows, so the list shows empty instead of failing.
        /// </summary>
        public override int ItemCount => Children?.Count ?? 0;

        public Action OnChildSelectedChange;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = (ChildRecyclerViewHolder)holder;

            if (Children != null)
            {
                item.SetData(Children[position]);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var childView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.child_register_item, parent, false);
            var item = new ChildRecyclerViewHolder(childView, _theme);
            // The lambda reads OnChildSelectedChange when it runs, not when the holder is created,
            // so a listener assigned to the adapter after rows exist is still reached.
            item.OnChildSelectedChange += () =>
            {
                OnChildSelectedChange?.Invoke();
            };

            return item;
        }
    }
}
