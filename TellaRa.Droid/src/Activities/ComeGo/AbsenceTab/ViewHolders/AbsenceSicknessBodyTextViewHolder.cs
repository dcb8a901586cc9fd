/*
 * Binds the fixed explanatory text shown in the sickness part of the absence list. SetStaticText
 * writes the same string to the label and to its content description, so screen readers announce
 * it.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.ViewModels.ComeGo.GuardianAbsence;

namespace TellaRa.Droid.Activities.ComeGo.AbsenceTab.ViewHolders
{
    public class AbsenceSicknessBodyTextViewHolder : RecyclerView.ViewHolder, ComeGoAbsenceSicknessBodyTextSubHeaderInterface
    {
        private TextView _sicknessBodyTextLabel;
        
        /// <summary>
        /// This runtime-wrapping constructor skips the view lookup, so the label stays null.
        /// </summary>
        public AbsenceSicknessBodyTextViewHolder(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public AbsenceSicknessBodyTextViewHolder(View itemView) : base(itemView)
        {
            _sicknessBodyTextLabel = itemView.FindViewById<TextView>(Resource.Id.absence_sickness_body_text_label);
        }

        public void SetStaticText(string bodyText)
        {
            _sicknessBodyTextLabel.Text = bodyText;
            _sicknessBodyTextLabel.ContentDescription = bodyText;
        }
    }
}
