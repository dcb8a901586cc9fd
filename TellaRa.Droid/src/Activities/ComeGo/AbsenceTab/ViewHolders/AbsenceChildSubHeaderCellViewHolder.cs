/*
 * Binds the per-child subheader row of the absence list. It shows the child's picture, or initials
 * when there is no picture, next to a label made of the name with metadata in parentheses.
 */
using System;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.ViewModels;
using TellaRa.ViewModels.ComeGo.GuardianAbsence;

namespace TellaRa.Droid.Activities.ComeGo.AbsenceTab.ViewHolders
{
    public class AbsenceChildSubHeaderCellViewHolder : RecyclerView.ViewHolder,
        ComeGoAbsenceChildSubHeaderCellInterface
    {
        private AulaImageAbbreviation _profilePicture;
        private TextView _nameAndMetadata;

        public AbsenceChildSubHeaderCellViewHolder(nint javaReference, JniHandleOwnership transfer) : base(
            javaReference, transfer)
        {
        }

        public AbsenceChildSubHeaderCellViewHolder(View itemView) : base(itemView)
        {
            _profilePicture =
                itemView.FindViewById<AulaImageAbbreviation>(Resource.Id.absence_container_subsection_header_image);
            _nameAndMetadata = itemView.FindViewById<TextView>(Resource.Id.absence_container_subsection_header_name);
        }

        /// <summary>
        /// The view model calls this for both the vacation and the vacation-request subsections,
        /// which share this holder.
        /// </summary>
        public void SetTextAndImage(string name, string metadata, ImageViewModel profilePicture)
        {
            // For name "Child" and metadata "Class 2" the label reads "Child (Class 2)". The next
            // line then bolds only "Child", leaving the metadata in regular weight.
            _nameAndMetadata.Text = name + " (" + metadata + ")";
            AndroidHtmlUtils.BoldSubStrings(_nameAndMetadata, new[] { name });
            // The profile image view decides between the picture and initials from the
            // ImageViewModel.
            _profilePicture.SetProfileImageOrInitials(profilePicture, false);
        }
    }
}
