/*
 * Binds the placeholder row shown when a vacation or vacation-request section has nothing to list;
 * one label holds the text the view model supplies.
 */
using System;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.ViewModels.ComeGo.GuardianAbsence;

namespace TellaRa.Droid.Activities.ComeGo.AbsenceTab.ViewHolders
{
    public class AbsenceNoDataCellViewHolder : RecyclerView.ViewHolder, ComeGoAbsenceBaseCellInterface
    {
        private TextView _noDataLabel;

        public AbsenceNoDataCellViewHolder(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public AbsenceNoDataCellViewHolder(View itemView) : base(itemView)
        {
            _noDataLabel = itemView.FindViewById<TextView>(Resource.Id.no_data_label);
        }

        /// <summary>
        /// The same holder serves both no-data cell kinds, and the adapter also uses it as the
        /// fallback for unmatched cell types, so the text decides which message appears.
        /// </summary>
        public void SetStaticText(string noDataCellText)
        {
            _noDataLabel.Text = noDataCellText;
        }
    }
}
