/*
 * Binds the row holding the button that starts a new vacation. SetStaticButtonTexts gives it its
 * label and its header view model, and a tap calls that view model's CreateBtnClicked through a
 * click helper. The adapter decides separately whether the row is visible.
 */
using System;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.ComeGo.GuardianAbsence;

namespace TellaRa.Droid.Activities.ComeGo.AbsenceTab.ViewHolders
{
    public class AbsenceVacationHeaderButtonViewHolder : RecyclerView.ViewHolder, ComeGoAbsenceVacationHeaderButtonInterface
    {
        private Button _addVacationButton;
        private ComeGoAbsenceVacationHeaderButtonViewModel _absenceVacationHeaderViewModel;

        /// <summary>
        /// Each holder has its own helper instance, separate from the one in the page fragment.
        /// </summary>
        private readonly HandlingStressClickHelper _handlingStressClickHelper = new();
        
        public AbsenceVacationHeaderButtonViewHolder(nint javaReference, JniHandleOwnership transfer) : base(
            javaReference, transfer)
        {
        }

        public AbsenceVacationHeaderButtonViewHolder(View itemView) : base(itemView)
        {
            _addVacationButton = itemView.FindViewById<Button>(Resource.Id.vacation_request_create_btn);
            // Subscribed once, in the constructor; rebinding only swaps
            // _absenceVacationHeaderViewModel.
            _addVacationButton.Click += OnAddVacationClick;
        }

        private void OnAddVacationClick(object sender, EventArgs e)
        {
            // A tap before SetStaticButtonTexts has run would find no view model to call.
            _handlingStressClickHelper.Run(() =>
            {
                _absenceVacationHeaderViewModel.CreateBtnClicked();
            });
        }

        public void SetStaticButtonTexts(string createBtnTitle, ComeGoAbsenceVacationHeaderButtonViewModel comeGoAbsenceVacationHeaderViewModel)
        {
            _addVacationButton.Text = createBtnTitle;
            // The spoken description is the lowercased button title; a null title throws here.
            _addVacationButton.ContentDescription = createBtnTitle.ToLower();
            _absenceVacationHeaderViewModel = comeGoAbsenceVacationHeaderViewModel;
        }
    }
}
