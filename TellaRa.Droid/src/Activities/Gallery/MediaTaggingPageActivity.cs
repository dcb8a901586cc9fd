/*
 * Lets the user view and edit who is tagged on a media item, using an autocomplete recipient
 * picker over a recycler list of chosen tags. A caller builds the Intent with NewIntent, which
 * parks the view model, an optional title and an optional on-saved callback in static fields.
 * OnCreate moves them into instance fields and clears the statics, then builds the toolbar, binds
 * the views and shows the current tags. Selection changes from the picker rewrite the view model's
 * Tags. The toolbar Save button sends the tags through UpdateTags and, on success, calls the
 * callback and closes the page.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Widget;
using AndroidX.Lifecycle;
using AndroidX.RecyclerView.Widget;
using TellaRa.CustomViews.AutoCompleteControl;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.Gallery.Adapters;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.CustomViews.AutoCompleteControl;
using TellaRa.Droid.CustomViews.AutoCompleteControl.SearchRecipient;
using TellaRa.Droid.Utils;
using TellaRa.Enums;
using TellaRa.Extensions;
using TellaRa.Interfaces;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Gallery;
using TellaRa.ViewModels.Gallery.Tagging;
using System;
using System.Collections.Generic;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;

namespace TellaRa.Droid.Activities.Gallery
{
    [Activity(Theme = "@style/AulaDetailsPageMaterialTheme", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.StateHidden, Exported = false)]
    public class MediaTaggingPageActivity : AulaBaseAppCompatActivity
    {
        private MediaTaggingPageViewModel _viewModel;
        private RecyclerView _recyclerViewTags;
        private AndroidX.AppCompat.Widget.Toolbar _toolbar;
        private TextView _toolbarTitle;
        private Button _toolbarSave;
        private ViewGroup _loadingLayout;
        private ViewGroup _tagAutoCompleteLayout;
        private AutoCompleteControlEditor _tagAutoComplete;
        private HandlingStressClickHelper _stressHelper = new HandlingStressClickHelper();
        /// <summary>
        /// Static hand-off slot that NewIntent fills and OnCreate empties, so the view model object
        /// reaches the activity without going into the Intent. It is only taken by an OnCreate that
        /// gets past the destroyed-state check.
        /// </summary>
        public static MediaTaggingPageViewModel ViewModelStatic;
        private TagEditAdapter _tagEditAdapter;
        public static Action<List<ProfileRecipientViewModel>> OnTagsSavedStatic;
        private Action<List<ProfileRecipientViewModel>> _onTagsSaved;
        public static string CustomTitleStatic;
        private string _customTitle;

        public static Intent NewIntent(Android.Content.Context context, MediaTaggingPageViewModel viewModel, string customTitle = null, Action<List<ProfileRecipientViewModel>> onTagsSaved = null)
        {
            var intent = new Intent(context, typeof(MediaTaggingPageActivity));
            ViewModelStatic = viewModel;
            OnTagsSavedStatic = onTagsSaved;
            CustomTitleStatic = customTitle;
            return intent;
        }

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
            {
                return;
            }
            SetContentView(Resource.Layout.media_tagging_page_layout);

            // Clearing each static right after reading it keeps a later launch from picking up
            // this view model, callback or title.
            _viewModel = ViewModelStatic;
            ViewModelStatic = null;

            _onTagsSaved = OnTagsSavedStatic;
            OnTagsSavedStatic = null;

            _customTitle = CustomTitleStatic;
            CustomTitleStatic = null;

            // CreateToolbar and BindViews both read _viewModel and _customTitle, so they must run
            // after the statics are copied. BindDataToControls needs the autocomplete control that
            // BindViews looks up.
            CreateToolbar();
            BindViews();
            BindDataToControls();
        }

        private void BindViews()
        {
            _tagEditAdapter = new TagEditAdapter(this);
            _recyclerViewTags = FindViewById<RecyclerView>(Resource.Id.recycler_view_export_to_tagging);
            _loadingLayout = FindViewById<ViewGroup>(Resource.Id.loading_layout);
            _tagAutoCompleteLayout = FindViewById<ViewGroup>(Resource.Id.tag_auto_complete_layout);
            _tagAutoComplete = FindViewById<AutoCompleteControlEditor>(Resource.Id.tag_auto_complete);
            var searchRecipientViewModel = _viewModel.GetSearchRecipientViewModelForTagSelectionPage();
            // The picker's view model gets the media creator's institution code as its selected
            // institution.
            searchRecipientViewModel.SelectedInstitutionCode = _viewModel.Creator.InstitutionCode;

            if (_customTitle != null)
            {
                searchRecipientViewModel.PageTitle = _customTitle;
            }
            _tagAutoComplete.SetupControl(searchRecipientViewModel,
                new SearchRecipientAutoCompleteControlSelectionDelegate(
                    searchRecipientViewModel, true), _recyclerViewTags,
                _tagEditAdapter);
            // Every change to the picker's selection goes through UpdateTagsList, which keeps
            // _viewModel.Tags in step with what the control shows.
            _tagAutoComplete.OnSelectionResultChanged += UpdateTagsList;
        }

        private async System.Threading.Tasks.Task UpdateTagsList(IEnumerable<IControlWithText> result)
        {
            // Rebuilds Tags from the picker's current entries and writes them back to the control.
            // It then refreshes which tags are removable and, last, the picker's adapter.
            _viewModel.Tags = _viewModel.GetRecipientsForTagging(result);
            BindDataToControls();
            _viewModel.UpdateTagsRemovable();
            _tagAutoComplete.UpdateAdapter();
        }

        private void StartLoading()
        {
            _loadingLayout.Visibility = ViewStates.Visible;
        }

        private void StopLoading()
        {
            _loadingLayout.Visibility = ViewStates.Gone;
        }

        private void OnSaveButtonClicked(object sender, System.EventArgs e)
        {
            _stressHelper.Run(async () =>
            {
                // Tags are re-read from the picker just before saving, so the saved list is what
                // the control holds at the moment of the tap.
                _viewModel.Tags = _viewModel.GetRecipientsForTagging(_tagAutoComplete.GetSelectedData());
                BindDataToControls();
                StartLoading();
                var result = await _viewModel.UpdateTags();
                // If CheckIfShouldContinue reports false after the await, nothing more is done
                // with the page.
                if (!this.CheckIfShouldContinue())
                {
                    return;
                }
                StopLoading();
                // On failure the page stays open with the loading overlay hidden. On success the
                // caller's callback receives the saved Tags before the page closes.
                if (result)
                {
                    _onTagsSaved?.Invoke(_viewModel.Tags);
                    this.Finish();
                }
            });
        }

        private void BindDataToControls()
        {
            // The picker area and the Save button in CreateToolbar are both visible only when
            // AllowToEditTagging is true.
            _tagAutoCompleteLayout.Visibility = _viewModel.AllowToEditTagging ? ViewStates.Visible : ViewStates.Gone;
            _tagAutoComplete.SetSelectedData(_viewModel.Tags);
            _tagAutoComplete.ContentDescription = MediaTaggingPageViewModel.SearchFieldText;
        }
        private void CreateToolbar()
        {
            _toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            _toolbar.SetBackgroundResource(Resource.Drawable.toolbar_primary_rounded_border);
            SetSupportActionBar(_toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);

            _toolbarTitle = FindViewById<TextView>(Resource.Id.toolbar_title);
            _toolbarSave = FindViewById<Button>(Resource.Id.toolbar_save);

            // A title passed to NewIntent replaces the default page title here, and BindViews also
            // gives it to the picker's view model.
            _toolbarTitle.Text = _customTitle ?? MediaTaggingPageViewModel.PageTitle;
            _toolbarSave.Visibility = _viewModel.AllowToEditTagging ? ViewStates.Visible : ViewStates.Gone;
            _toolbarSave.Text = MediaTaggingPageViewModel.SaveButtonText;
            // The button's accessibility label is the lower-cased Save text.
            _toolbarSave.ContentDescription = MediaTaggingPageViewModel.SaveButtonText.ToLower();
            _toolbarSave.Click += OnSaveButtonClicked;
        }
    }
}
