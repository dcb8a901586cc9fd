/*
 * Caches the views of one list row and fills them from a configuration item view model. SetData
 * keeps that item in ViewModel, so the adapter's click handler can report which item the row shows
 * at the moment of the click.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.ViewModels.Calendar.CalendarSynchronisation;

namespace TellaRa.Droid.Activities.Calendar.CalendarSynchronisation
{
    public class RecyclerViewHolder : RecyclerView.ViewHolder
    {
        public AulaImageAbbreviation ProfilePictureImage
        {
            get; private set;
        }
        public TextView NameTextView { get; private set; }
        public TextView HasFeedTextView { get; private set; }
        public CalendarSynchronisationConfigurationItemViewModel ViewModel { get; set; }
        public RecyclerViewHolder(View itemView) : base(itemView)
        {
            // Locate and cache view references:
            ProfilePictureImage = itemView.FindViewById<AulaImageAbbreviation>(Resource.Id.imageView_profile_picture);
            NameTextView = itemView.FindViewById<TextView>(Resource.Id.tvName);
            HasFeedTextView = itemView.FindViewById<TextView>(Resource.Id.tvHasFeed);
        }

        public void SetData(CalendarSynchronisationConfigurationItemViewModel viewModel)
        {
            // Assigned first because the lines below read the item through ViewModel, and the
            // adapter's click handler does too.
            this.ViewModel = viewModel;
            NameTextView.Text = ViewModel.InstitutionalOrDefaultDisplayName;
            ProfilePictureImage.SetProfileImageOrInitials(ViewModel.InstitutionalOrDefaultProfilePicture, true);
            // Uses the same HasConfiguration flag with which the overview chooses between the
            // detail and creation screens. A row that reads as enabled therefore opens the detail
            // overview.
            HasFeedTextView.Text = ViewModel.HasConfiguration
                ? CalendarSynchronisationOverviewViewModel.CalendarSynchronisationEnabled
                : CalendarSynchronisationOverviewViewModel.CalendarSynchronisationDisabled;
        }
    }
}
