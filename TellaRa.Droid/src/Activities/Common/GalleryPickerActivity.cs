/*
 * Hosts a GalleryFragment for picking media and passes it the selection callback and an
 * institution code for filtering. NewIntent stores the callback, the calling context and the code
 * in static fields that OnCreate reads later, so each NewIntent call replaces the previous
 * caller's values.
 */
using TellaRa.Droid.Activities.Common.BaseActivities;
using Android.App;
using Android.Content;
using TellaRa.Droid.Activities.Gallery;
using System;
using TellaRa.ViewModels.Files;
using TellaRa.Models.Common.Api.Files.Result;
using AndroidX.Fragment.App;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using Android.OS;
using TellaRa.Droid.Utils;
using TellaRa.Interfaces;
using FileManager = TellaRa.Services.Singleton.FileManager;

namespace TellaRa.Droid.Activities.Common
{
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout, Theme = "@style/AulaFormLightBackgroundAppCompatTheme", WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustPan, Exported = false)]
    public class GalleryPickerActivity : BaseActivities.AulaBaseAppCompatActivity
    {
        private FrameLayout _frameLayout;
        private static AulaFileResultDto _aulaFileResult;
        public static Action<AulaEditionMediaFileViewModel> GallerySelectAction;

        private static string PreSelectedInstitutionCodeForFilter { get; set; } = string.Empty;
        /// <summary>
        /// Kept only so OnCreate can ask the caller for an institution code.
        /// </summary>
        private static Android.Content.Context _context;

        public static Intent NewIntent(Context context, Action<AulaEditionMediaFileViewModel> gallerySelectAction, string preSelectedInstitutionCodeForFilter = "")
        {
            GallerySelectAction = gallerySelectAction;
            _context = context;
            PreSelectedInstitutionCodeForFilter = preSelectedInstitutionCodeForFilter;
            return new Intent(context, typeof(GalleryPickerActivity)); ;
        }

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // When State reports IsDestroyed, OnCreate returns before any content or fragment is
            // set.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
            {
                return;
            }

            SetContentView(Resource.Layout.activity_gallery_picker);

            _frameLayout = FindViewById<FrameLayout>(Resource.Id.FmLayoutGalleryPickerActivity);

            // The caller's own code is used when its context implements
            // IMustSelectInstitutionCodeForFilter and returns non-null. Otherwise the code from
            // NewIntent is used, and that defaults to an empty string; for example, a caller that
            // doesn't implement the interface filters by whatever it passed to NewIntent.
            var preSelectedInstitutionCodeForFilter = ((_context as IMustSelectInstitutionCodeForFilter)?.GetSelectedInstitutionCodeForFilter() ??
                                                       PreSelectedInstitutionCodeForFilter);

            var galleryFragment = GalleryFragment.NewInstance(true, GallerySelectAction, preSelectedInstitutionCodeForFilter);

            // Replace swaps out any fragment already in the frame; the tag is an empty string.
            SupportFragmentManager.BeginTransaction()
                .Replace(Resource.Id.FmLayoutGalleryPickerActivity, galleryFragment, string.Empty)
                .Commit();
        }

    }
}
