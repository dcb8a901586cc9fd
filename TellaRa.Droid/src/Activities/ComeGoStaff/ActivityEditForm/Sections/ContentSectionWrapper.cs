/*
 * Base class for form sections that own a container view and a header label, keeping a
 * back-reference to the hosting activity. It shows, hides, enables or disables its container
 * according to the section state that the view model supplies. Styling is a no-op unless a
 * subclass overrides it.
 */
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using TellaRa.Droid.Activities.ComeGoStaff.ActivityEditForm;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Presenters;

namespace TellaRa.Droid.Activities.ComeGoStaff.ActivityEditForm.Sections
{
    public abstract class ContentSectionWrapper : SectionWrapper, IComeGoActivityEditFormSectionPresenter
    {
        /// <summary>
        /// Gives subclasses access to the activity for inflating views and reaching the page view
        /// model.
        /// </summary>
        public readonly ComeGoActivityEditFormActivity Activity;

        public abstract ViewGroup ContainerView { get; }

        public abstract TextView HeaderContainerLabel { get; }

        public ContentSectionWrapper(ComeGoActivityEditFormActivity activity)
        {
            Activity = activity;
        }

        public override void InitStyling() { }

        public void SetSectionVisibility(ComeGoEditTypeSectionState sectionState)
        {
            // Relies on the enum order: states below Viewable hide the section, and only Editable
            // also enables it.
            ContainerView.Visibility = sectionState >= ComeGoEditTypeSectionState.Viewable ? ViewStates.Visible : ViewStates.Gone;
            ContainerView.Enabled = sectionState == ComeGoEditTypeSectionState.Editable;
        }
    }
}
