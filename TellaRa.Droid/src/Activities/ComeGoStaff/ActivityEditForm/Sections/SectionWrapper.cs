/*
 * No-op hooks that the edit form activity calls on every section; subclasses override only the
 * ones they need.
 */
using Android.Content.Res;

namespace TellaRa.Droid.Activities.ComeGoStaff.ActivityEditForm.Sections
{
    using Configuration = Android.Content.Res.Configuration;
    public class SectionWrapper
    {
        public virtual void InitControls() { }

        public virtual void BindData() { }

        public virtual void InitStyling() { }

        public virtual void OnSubmitClicked() { }

        public virtual void OnViewResized(Configuration configuration) { }
    }
}
