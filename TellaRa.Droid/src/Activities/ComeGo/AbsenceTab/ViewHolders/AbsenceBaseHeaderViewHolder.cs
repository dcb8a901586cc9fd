/*
 * Binds a section header row of the absence list: one label whose visible text and spoken
 * description are both set from the title the view model passes in.
 */
using System;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.ViewModels.ComeGo.GuardianAbsence;

namespace TellaRa.Droid.Activities.ComeGo.AbsenceTab.ViewHolders
{
    public class AbsenceBaseHeaderViewHolder : RecyclerView.ViewHolder, ComeGoAbsenceBaseHeaderViewInterface
    {
        private View _itemView;
        private TextView _headerLabel;

        /// <summary>
        /// The runtime uses this JNI constructor to wrap an existing Java object; _headerLabel
        /// stays null on that path.
        /// </summary>
        public AbsenceBaseHeaderViewHolder(nint javaReference, JniHandleOwnership transfer) : base(javaReference,
            transfer)
        {
        }

        public AbsenceBaseHeaderViewHolder(View itemView) : base(itemView)
        {
            _headerLabel =
                itemView.FindViewById<TextView>(Resource.Id.absence_container_header_label);
        }

        public void SetStaticText(string title)
        {
            _headerLabel.Text = title;
            // The spoken description is the lowercased title. A null title throws here.
            _headerLabel.ContentDescription = title.ToLower();
        }
    }
}
