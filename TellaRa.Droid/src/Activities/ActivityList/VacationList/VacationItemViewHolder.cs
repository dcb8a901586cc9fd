/*
 * Holds one row of a children's vacation list. The constructor looks up the picture, name and note
 * views once, and BindData fills them from a ChildVacationItemViewModel.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.ViewModels.ComeGo.ChildrenVacation;

namespace TellaRa.Droid.Activities.ActivityList.VacationList
{
    public class VacationItemViewHolder : RecyclerView.ViewHolder
    {
        AulaImageAbbreviation _profilePicture;
        TextView _profileNameTextField;
        TextView _vacationNote;

        /// <summary>
        /// Public so the adapter's click handler can read which child the row currently shows. It
        /// is replaced on every bind.
        /// </summary>
        public ChildVacationItemViewModel ViewModel;

        public VacationItemViewHolder(View itemView) : base(itemView)
        {
            _profilePicture = itemView.FindViewById<AulaImageAbbreviation>(Resource.Id.profile_picture);
            _profileNameTextField = itemView.FindViewById<TextView>(Resource.Id.profile_name_text_field);
            _vacationNote = itemView.FindViewById<TextView>(Resource.Id.vacation_note);
        }

        internal void BindData(ChildVacationItemViewModel childVacationItemViewModel)
        {
            // Stores the view model before filling the views, so a tap always reports the data
            // currently on screen.
            ViewModel = childVacationItemViewModel;
            _profilePicture.SetProfileImageOrInitials(ViewModel.ProfilePicture);
            _profileNameTextField.Text = ViewModel.DisplayNameWithMetaData;
            _vacationNote.Text = ViewModel.VacationNoteString;
        }
    }
}
