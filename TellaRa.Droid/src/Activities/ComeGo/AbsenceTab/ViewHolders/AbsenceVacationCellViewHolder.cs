/*
 * Binds one vacation row: a period title and dates, an optional remark, and an edit icon. Texts
 * and the row's view model come from the view model through the ComeGoAbsenceVacationCellInterface
 * methods. A tap on the row is passed to the bound cell view model's CellClicked.
 */
using System;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.ViewModels.ComeGo.GuardianAbsence;

namespace TellaRa.Droid.Activities.ComeGo.AbsenceTab.ViewHolders
{
    public class AbsenceVacationCellViewHolder : RecyclerView.ViewHolder, ComeGoAbsenceVacationCellInterface
    {
        private View _itemView;

        private TextView _periodTitleLabel;
        private TextView _periodContentLabel;

        private LinearLayout _remarkContainer;
        private TextView _remarkTitleLabel;
        private TextView _remarkContentLabel;

        private ImageView _editableIcon;

        /// <summary>
        /// Set by SetStaticTexts on each bind. OnCellClick reads whatever view model was bound
        /// last, so one handler serves the holder through all its reuses.
        /// </summary>
        private ComeGoAbsenceVacationCellViewModel _vacationCellViewModel;

        public AbsenceVacationCellViewHolder(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public AbsenceVacationCellViewHolder(View itemView) : base(itemView)
        {
            _itemView = itemView;

            _periodTitleLabel =
                itemView.FindViewById<TextView>(Resource.Id.basic_subject_title);

            _periodContentLabel =
                itemView.FindViewById<TextView>(Resource.Id.basic_subject_content);

            _remarkTitleLabel =
                itemView.FindViewById<TextView>(Resource.Id.vacation_remark_title_textview);

            _remarkContentLabel =
                itemView.FindViewById<TextView>(Resource.Id.vacation_remark_content_textview);

            _remarkContainer =
                itemView.FindViewById<LinearLayout>(Resource.Id.VacationCellFragment_remark_container);

            _editableIcon =
                itemView.FindViewById<ImageView>(Resource.Id.ic_editable);

            // Subscribed once, in the constructor; rebinding changes only _vacationCellViewModel,
            // so handlers do not stack.
            _itemView.Click += OnCellClick;
        }

        private void OnCellClick(object sender, EventArgs e)
        {
           _vacationCellViewModel.CellClicked();
        }

        /// <summary>
        /// The period has a separate accessibility string, so screen readers can read it
        /// differently from the displayed dates.
        /// </summary>
        public void SetDynamicTexts(string periodDates, string noteContent, string periodStringAccess)
        {
            _periodContentLabel.Text = periodDates;
            _remarkContentLabel.Text = noteContent;
            _periodContentLabel.ContentDescription = periodStringAccess;
        }

        public void SetEditIcon(bool isEditable)
        {
            // Invisible rather than Gone keeps the icon's space, so the row layout is the same
            // with or without edit rights.
            _editableIcon.Visibility = isEditable ? ViewStates.Visible : ViewStates.Invisible;
        }

        public void SetStaticTexts(string period, string remark, ComeGoAbsenceVacationCellViewModel comeGoAbsenceVacationCellViewModel)
        {
            _periodTitleLabel.Text = period;
            _remarkTitleLabel.Text = remark;
            _vacationCellViewModel = comeGoAbsenceVacationCellViewModel;
        }

        public void ShowRemarkField(bool show)
        {
            // Gone removes the remark block from layout, so rows without a remark are shorter.
            _remarkContainer.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
