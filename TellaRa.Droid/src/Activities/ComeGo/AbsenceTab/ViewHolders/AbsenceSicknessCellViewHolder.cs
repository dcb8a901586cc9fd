/*
 * Binds one child's row in the sickness section: a profile image or initials, a name-and-metadata
 * label, and a switch whose toggles are forwarded to a ComeGoAbsenceSicknessCellViewModel. The
 * binding setters update the switch without raising CheckedChange, so only user toggles reach
 * OnSwitchClick. OnSwitchClick passes the switch's current Checked value to CellClicked.
 * SetViewModel must be called before the user toggles the switch, because OnSwitchClick
 * dereferences the stored view model.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews.AulaSwitch;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.ViewModels.ComeGo.GuardianAbsence;
using TellaRa.ViewModels;
using TellaRa.Services.Singleton;

namespace TellaRa.Droid.Activities.ComeGo.AbsenceTab.ViewHolders
{
    public class AbsenceSicknessCellViewHolder : RecyclerView.ViewHolder, ComeGoAbsenceSicknessCellInterface
    {
        private ComeGoAbsenceSicknessCellViewModel _sicknessCellViewModel;
        private AulaSwitch _sicknessSwitch;
        private TextView _nameAndMetadata;
        private AulaImageAbbreviation _profilePicture;
        private HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();
        
        public AbsenceSicknessCellViewHolder(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public AbsenceSicknessCellViewHolder(View itemView) : base(itemView)
        {
            _sicknessSwitch = itemView.FindViewById<AulaSwitch>(Resource.Id.absence_sickness_child_switch);
            _profilePicture = itemView.FindViewById<AulaImageAbbreviation>(Resource.Id.sickness_child_profile_image);
            _nameAndMetadata = itemView.FindViewById<TextView>(Resource.Id.absence_name_and_metadata_text);
        }

        public void SetTextAndState(long uniStudentId, string name, string metadata, bool state)
        {
            // For the name "Anna" and the metadata "3A", the label reads "Anna (3A)", and only
            // "Anna" is passed to BoldSubStrings.
            _nameAndMetadata.Text = $"{name} ({metadata})";
            AndroidHtmlUtils.BoldSubStrings(_nameAndMetadata, new[] {name});
            _sicknessSwitch.ContentDescription = _nameAndMetadata.Text;
            _sicknessSwitch.SetCheckedWithoutInvokingCheckedChangedHandler(state, OnSwitchClick);
            // The switch is disabled when ProfileManager reports no custody or extended access for
            // this child, so such guardians can only see the state.
            _sicknessSwitch.Enabled = ProfileManager.Instance.ChildHasCustodyOrExtendedAccess(uniStudentId);
        }

        public void SetState(bool state)
        {
            // The switch is set to the requested state without raising CheckedChange.
            _sicknessSwitch.SetCheckedWithoutInvokingCheckedChangedHandler(state, OnSwitchClick);
        }

        public void SetViewModel(ComeGoAbsenceSicknessCellViewModel comeGoAbsenceSicknessCellViewModel)
        {
            _sicknessCellViewModel = comeGoAbsenceSicknessCellViewModel;
            // Removing the handler before adding it keeps exactly one subscription when a recycled
            // holder is rebound, so one toggle cannot call CellClicked twice.
            _sicknessSwitch.CheckedChange -= OnSwitchClick;
            _sicknessSwitch.CheckedChange += OnSwitchClick;
        }

        private void OnSwitchClick(object sender, EventArgs e)
        {
            _stressClickHelper.Run(() =>
            {
                _sicknessCellViewModel.CellClicked(_sicknessSwitch.Checked);
            });
        }

        public void SetProfileImage(ImageViewModel imageViewModel)
        {
            _profilePicture.SetProfileImageOrInitials(imageViewModel, false);
        }
    }
}
