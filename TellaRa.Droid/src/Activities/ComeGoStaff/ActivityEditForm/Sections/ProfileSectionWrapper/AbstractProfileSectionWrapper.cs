/*
 * Base class for the child-profile panels owned by a ProfileSectionManagerWrapper. Each subclass
 * supplies its own container view and binds its controls, and this class only switches that
 * container on or off.
 */
using Android.Views;

namespace TellaRa.Droid.Activities.ComeGoStaff.ActivityEditForm.Sections.ProfileSectionWrapper
{
    public abstract class AbstractProfileSectionWrapper
    {
        protected readonly ProfileSectionManagerWrapper OwnerWrapper;

        public AbstractProfileSectionWrapper(ProfileSectionManagerWrapper ownerWrapper)
        {
            OwnerWrapper = ownerWrapper;
        }

        public abstract ViewGroup ContainerView { get; }

        public abstract void InitControls();

        public abstract void InitStyling();
        
        public void SetVisible(bool visible)
        {
            // Gone rather than Invisible, so a hidden panel takes no layout space.
            ContainerView.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
