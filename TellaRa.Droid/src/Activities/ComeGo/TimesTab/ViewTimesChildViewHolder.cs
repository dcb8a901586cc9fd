/*
 * Holds one child row. SetData stores the child in the public Child field, which the adapter's
 * click handler reads, and shows the child's name.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.ComeGo.PresenceDataViewModels;
using TellaRa.DataManager;

namespace TellaRa.Droid.Activities.ComeGo.TimesTab
{
    public class ViewTimesChildViewHolder: RecyclerView.ViewHolder
    {
        public ComeGoConfigurationChildViewModel Child;
        ChildComeGoInfoViewModel _childSchedule;

        TextView _childName;

        public ViewTimesChildViewHolder(View ChildView) : base(ChildView)
        {
            _childName = ChildView.FindViewById<TextView>(Resource.Id.ComeGoChildListItem_ChildNameText);
        }

        /// <summary>
        /// Called on every bind, so Child always matches the row currently shown.
        /// </summary>
        internal void SetData(ComeGoConfigurationChildViewModel child)
        {
            Child = child;

            // Assumes child.UniStudent is set; its Name fills the row.
            _childName.Text = child.UniStudent.Name;
        }
    }
}
