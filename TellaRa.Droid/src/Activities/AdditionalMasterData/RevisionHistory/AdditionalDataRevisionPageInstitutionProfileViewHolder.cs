/*
 * Binds a section header showing an institution name, a profile name and a profile image or
 * initials. The constructor looks up the three views once, and SetData fills them each time the
 * holder is bound.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.ViewModels.MasterDataRevision;

namespace TellaRa.Droid.Activities.AdditionalMasterData.RevisionHistory
{
    public class AdditionalDataRevisionPageInstitutionProfileViewHolder : RecyclerView.ViewHolder
    {
        private MasterDataRevisionProfielViewModel _instProfileData;
        private Android.Widget.TextView _instProfTitleTextView;
        private Android.Widget.TextView _instProfNameTextView;
        private AulaImageAbbreviation _instProfImageImageView;
        public AdditionalDataRevisionPageInstitutionProfileViewHolder(View itemView) : base(itemView)
        {
            CreateView(itemView);
        }

        /// <summary>
        /// Keeps the last bound profile in _instProfileData and passes its ImageViewModel to
        /// SetProfileImageOrInitials.
        /// </summary>
        public void SetData(MasterDataRevisionProfielViewModel instProfileData)
        {
            _instProfileData = instProfileData;

            _instProfTitleTextView.Text = _instProfileData.InstitutionName;
            _instProfNameTextView.Text = _instProfileData.ProfileName;

            var imageViewModel = _instProfileData.ImageViewModel;

            _instProfImageImageView.SetProfileImageOrInitials(imageViewModel, true);
        }

        private void CreateView(View itemView)
        {
            _instProfTitleTextView = itemView.FindViewById<Android.Widget.TextView>(Resource.Id.OverviewAdditionalDataHistoryInstitutionProfileTitle);
            _instProfNameTextView = itemView.FindViewById<Android.Widget.TextView>(Resource.Id.OverviewAdditionalDataHistoryInstitutionProfileName);
            _instProfImageImageView = itemView.FindViewById<AulaImageAbbreviation>(Resource.Id.OverviewAdditionalDataHistoryInstitutionProfileImage);
        }
    }
}
