/*
 * Binds one vacation-request row: title, period, response deadline, an optional remark, a "needs
 * answer" banner and an edit icon. The view model fills it through
 * ComeGoAbsenceVacationRequestCellInterface, with SetStaticTexts giving the labels and the row's
 * cell view model, and a tap on the row goes to that view model's CellClicked. The Show methods
 * switch each block's visibility independently.
 */
using System;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.ViewModels.ComeGo.GuardianAbsence;

namespace TellaRa.Droid.Activities.ComeGo.AbsenceTab.ViewHolders
{
    public class AbsenceVacationRequestCellViewHolder : RecyclerView.ViewHolder,
        ComeGoAbsenceVacationRequestCellInterface
    {
        private View _itemView;

        private TextView _vacationRequestTitleLabel;

        private LinearLayout _deadlineContainer;
        private TextView _deadlineTitleLabel;
        private TextView _deadlineContentLabel;
        
        private TextView _periodTitleLabel;
        private TextView _periodContentLabel;

        private LinearLayout _remarkContainer;
        private TextView _remarkTitleLabel;
        private TextView _remarkContentLabel;

        private LinearLayout _notAnswerContainer;
        private TextView _notAnswerLabel;

        private ImageView _editableIcon;

        /// <summary>
        /// Replaced on every SetStaticTexts call; the click handler always uses the current value.
        /// </summary>
        private ComeGoAbsenceVacationRequestCellViewModel _vacationRequestCellViewModel;
        
        public AbsenceVacationRequestCellViewHolder(nint javaReference, JniHandleOwnership transfer) : base(
            javaReference, transfer)
        {
        }

        public AbsenceVacationRequestCellViewHolder(View itemView) : base(itemView)
        {
            _itemView = itemView;
            _vacationRequestTitleLabel =
                itemView.FindViewById<TextView>(Resource.Id.vacation_request_title_textview);
            _deadlineContainer =
                itemView.FindViewById<LinearLayout>(Resource.Id.http_response_deadline_container);
            _deadlineTitleLabel =
                itemView.FindViewById<TextView>(Resource.Id.absence_answer_deadline_title_textview);
            _deadlineContentLabel =
                itemView.FindViewById<TextView>(Resource.Id.absence_answer_deadline_content_textview);
            _periodContentLabel =
                itemView.FindViewById<TextView>(Resource.Id.basic_subject_content);
            _periodTitleLabel =
                itemView.FindViewById<TextView>(Resource.Id.basic_subject_title);
            _remarkContainer =
                itemView.FindViewById<LinearLayout>(Resource.Id.VacationCellFragment_remark_container);
            _remarkTitleLabel =
                itemView.FindViewById<TextView>(Resource.Id.vacation_remark_title_textview);
            _remarkContentLabel =
                itemView.FindViewById<TextView>(Resource.Id.vacation_remark_content_textview);
            _notAnswerContainer =
                itemView.FindViewById<LinearLayout>(Resource.Id.notAnswerContainer);
            _notAnswerLabel = itemView.FindViewById<TextView>(Resource.Id.notAnswerlabel);
            _editableIcon =
                itemView.FindViewById<ImageView>(Resource.Id.ic_editable);
        }

        /// <summary>
        /// Only the period gets a separate spoken description. responseDeadlineAccess is accepted
        /// but not applied to any view.
        /// </summary>
        public void SetDynamicTexts(string contentTitle, string noteToGuardian, string contentPeriod, string responseDeadline, string contentPeriodAccess, string responseDeadlineAccess)
        {
            _vacationRequestTitleLabel.Text = contentTitle;
            _periodContentLabel.Text = contentPeriod;
            _deadlineContentLabel.Text = responseDeadline;
            _remarkContentLabel.Text = noteToGuardian;
            _periodContentLabel.ContentDescription = contentPeriodAccess;
        }

        /// <summary>
        /// Besides the labels, this stores the cell view model and wires the row click, so it must
        /// run before the row can be tapped.
        /// </summary>
        public void SetStaticTexts(string period, string deadline, string answerNeeded, string remark, ComeGoAbsenceVacationRequestCellViewModel vacationRequestCellViewModel)
        {
            _periodTitleLabel.Text = period;
            _deadlineTitleLabel.Text = deadline;
            _remarkTitleLabel.Text = remark;
            _notAnswerLabel.Text = answerNeeded;
            _vacationRequestCellViewModel = vacationRequestCellViewModel;
            // Removing before adding keeps exactly one handler when a recycled holder is bound
            // again, because SetStaticTexts runs on every bind.
            _itemView.Click -= OnVacationRequestClick;
            _itemView.Click += OnVacationRequestClick;
        }

        private void OnVacationRequestClick(object sender, EventArgs e)
        {
            _vacationRequestCellViewModel.CellClicked();
        }
        
        public void ShowEditIcon(bool isEditable)
        {
            // Invisible keeps the icon's space, so rows line up whether or not they are editable.
            _editableIcon.Visibility = isEditable ? ViewStates.Visible : ViewStates.Invisible;
        }

        public void ShowNeedAnswerAlert(bool isMissingAnswer)
        {
            _notAnswerContainer.Visibility = isMissingAnswer ? ViewStates.Visible : ViewStates.Gone;
            // The banner's spoken description copies the label text set in SetStaticTexts. If this
            // runs first, it copies whatever text the label held before. When hidden, the
            // description is cleared to an empty string.
            _notAnswerContainer.ContentDescription = isMissingAnswer ? _notAnswerLabel.Text : "";
        }

        public void ShowDeadlineField(bool show)
        {
            // Gone removes the deadline block from layout entirely instead of leaving a blank gap.
            _deadlineContainer.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
        }

        public void ShowRemarkField(bool show)
        {
            // Gone removes the remark block from layout, so requests without a note render
            // shorter.
            _remarkContainer.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
