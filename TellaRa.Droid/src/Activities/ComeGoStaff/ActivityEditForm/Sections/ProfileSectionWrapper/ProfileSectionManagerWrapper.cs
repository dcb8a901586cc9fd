/*
 * Coordinates the profile area of the edit form. It owns one single-child panel and one
 * multiple-children panel and registers itself as the presenter for the profile data. InitControls
 * initialises both panels before calling SetPresenter, so the data has no presenter to call until
 * both panels have their views. ShowSingle and ShowMultiple switch which panel is visible, and
 * LoadSingle and LoadMultiple forward view models to the matching panel.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Data.Profile;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Presenters.Profile;
using TellaRa.Views.ImageAbbreviation;
using I18NPortable;

namespace TellaRa.Droid.Activities.ComeGoStaff.ActivityEditForm.Sections.ProfileSectionWrapper
{
    public class ProfileSectionManagerWrapper: SectionWrapper, IComeGoActivityEditFormProfileManagerPresenter
    {
        public readonly ComeGoActivityEditFormActivity Activity;
        /// <summary>
        /// Read through the activity's page view model on every access rather than cached, so it
        /// always reflects whatever EditableData currently holds.
        /// </summary>
        public ComeGoActivityEditFormProfileData ProfileData => Activity.PageViewModel.EditableData.ProfileData;

        public SingleProfileSectionWrapper SingleProfileSectionWrapper { get; }
        public MultipleProfilesSectionWrapper MultipleProfileSectionWrapper { get; }

        public ProfileSectionManagerWrapper(ComeGoActivityEditFormActivity activity)
        {
            Activity = activity;
            // Both panels are created here, but their views are bound only later, in InitControls.
            SingleProfileSectionWrapper = new SingleProfileSectionWrapper(this);
            MultipleProfileSectionWrapper = new MultipleProfilesSectionWrapper(this);
        }

        public override void InitStyling()
        {
            base.InitStyling();
            
            SingleProfileSectionWrapper.InitStyling();
            MultipleProfileSectionWrapper.InitStyling();
        }

        public override void InitControls()
        {
            base.InitControls();
            
            SingleProfileSectionWrapper.InitControls();
            MultipleProfileSectionWrapper.InitControls();

            // Registration comes last, after both panels have looked up their views and wired
            // their buttons.
            ProfileData.SetPresenter(this);
        }

        public void ShowMultiple(ComeGoActivityEditFormChildArguments[] children, bool animated)
        {
            // Each show call sets the two panels to opposite states, so exactly one of them is
            // visible afterwards.
            SingleProfileSectionWrapper.SetVisible(false);
            MultipleProfileSectionWrapper.SetVisible(true);
        }

        public void ShowSingle(ComeGoActivityEditFormChildArguments child, bool animated)
        {
            SingleProfileSectionWrapper.SetVisible(true);
            MultipleProfileSectionWrapper.SetVisible(false);
        }

        public void LoadMultiple(ComeGoActivityEditFormChildViewModel[] children)
        {
            MultipleProfileSectionWrapper.ReloadData(children);
        }

        public void LoadSingle(ComeGoActivityEditFormChildViewModel child)
        {
            SingleProfileSectionWrapper.ReloadData(child);
        }
    }
}
