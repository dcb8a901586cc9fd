/*
 * Lets the user edit the title, description and tagged recipients of the media in a
 * TagMediaViewModel, and shows that media in a grid. When the view is created, the controls are
 * looked up and labelled and the toolbar is set up. The fields are then filled from the first item
 * of the view model's list, and the media grid is built after that. Changes to the tag selection
 * flow back into the view model through UpdateTagsList. Done copies the controls into the view
 * model, saves, validates, and removes this fragment before calling the finish callback.
 */
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Album.Adapters;
using TellaRa.Droid.Activities.Common;
using TellaRa.Droid.CustomViews.AutoCompleteControl;
using TellaRa.Droid.CustomViews.AutoCompleteControl.SearchRecipient;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Utils.RecycleViewExtensions;
using TellaRa.Droid.Views.AulaValidationField;
using TellaRa.ViewModels.Files;
using TellaRa.ViewModels.Gallery;
using TellaRa.Droid.ViewModels.Files;
using TellaRa.ViewModels;
using System;
using System.Linq;
using AndroidX.AppCompat.Widget;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Color = Android.Graphics.Color;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using View = Android.Views.View;
using AndroidX.Lifecycle;
using TellaRa.Interfaces;
using TellaRa.Utils.ValidationPattern.Helpers;
using TellaRa.Utils.ValidationPattern.Models;

namespace TellaRa.Droid.Activities.Album
{
    /// <summary>
    /// The fragment keeps no copy of the edited values apart from the controls themselves; the view
    /// model passed in is both the source that fills the controls and the target that Save writes
    /// from.
    /// </summary>
    public class AlbumTagFragment : AulaNavigationFragment
    {
        Toolbar _toolbar;
        TextView _tvTagFollowing;
        TextView _tvTitle;
        EditText _edtTitleValue;
        TextView _tvDescription;
        EditText _edtDescriptionValue;
        LinearLayout _llTag;
        TextView _tvTag;
        AutoCompleteControlEditor _tagAutoComplete;
        RecyclerView _recyclerViewSelectedMedia;
        RecyclerView _recyclerViewTagTable;
        ViewGroup _titleViewGroup;
        ViewGroup _descriptionViewGroup;
        LinearLayout _tooLargeImageLayout;
        TextView _tooLargeImageText;

        TextView _toolbarRightTitle;

        public override Android.Views.ViewGroup ViewWrapper => null;

        TagMediaViewModel _tagMediaViewModel;
        /// <summary>
        /// Assigned only when the media recycler had no layout manager yet; otherwise it stays
        /// null.
        /// </summary>
        public GridLayoutManager GridLayoutManager;
        /// <summary>
        /// Passed with the recycler's measured width to GridviewUtils.CalculateColumn to choose the
        /// grid's column count.
        /// </summary>
        private const int DefaultWidth = 150;

        AlbumTagAdapter _albumTagAdapter;
        private Action _onFinishedAction;
        /// <summary>
        /// The default of -1 makes BindViewModelToControl skip entirely, so the controls keep their
        /// layout defaults. Any other value only switches loading on, because the item read is
        /// always the first one in the list.
        /// </summary>
        private int _selectedPosition;
        private bool _isNavigatedFromImport;

        /// <summary>
        /// Only stores the arguments; no view exists until OnViewCreated.
        /// </summary>
        public AlbumTagFragment(AulaNaivgationRootFragment rootFragment, TagMediaViewModel tagMediaViewModel,int selectedPosition = -1, Action onFinishedAction = null, bool isNavigatedFromImport = true) : base(rootFragment)
        {
            _tagMediaViewModel = tagMediaViewModel;
            _onFinishedAction = onFinishedAction;
            _selectedPosition = selectedPosition;
            _isNavigatedFromImport = isNavigatedFromImport;
        }

        #region Life cycle methods
        public override View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_album_tag, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // BindViews must run first, because it assigns every view field that the later steps
            // use. Through BindToolBar it also assigns _toolbarRightTitle, which the Click
            // subscription below needs.
            BindViews(view);

            BindViewModelToControl();

            SetupResultRecyclerView();

            _toolbarRightTitle.Click += OnDone_Click;
        }

        #endregion

        private void BindViewModelToControl()
        {
            // A position of -1 leaves tag enablement, field visibility and field contents
            // untouched.
            if(_selectedPosition == -1)
            {
                return;
            }

            // An empty DataList returns here, also before enablement and visibility are set.
            var aulaEditionMediaFileViewModel = _tagMediaViewModel.DataList.FirstOrDefault();
            if(aulaEditionMediaFileViewModel == null)
            {
                return;
            }
            _tagAutoComplete.Enabled = _tagMediaViewModel.CanEditTagging;
            // Metadata counts as editable only when the media did not come from attachments and
            // CanEditMetadataOfMedia is set. Each group then also needs its own Show flag; for
            // example, media coming from attachments hides both groups whatever the other flags
            // say.
            var canEditMediaMetadata = _tagMediaViewModel?.IsComingFromAttachments == false &&
                                       _tagMediaViewModel.CanEditMetadataOfMedia;
            Utils.Utils.SetVisibility(_titleViewGroup,
                canEditMediaMetadata
                && _tagMediaViewModel.ShouldShowTitle);

            Utils.Utils.SetVisibility(_descriptionViewGroup,
                canEditMediaMetadata
                && _tagMediaViewModel.ShouldShowDescription);

            _edtTitleValue.Text = aulaEditionMediaFileViewModel.Title;
            _edtDescriptionValue.Text = aulaEditionMediaFileViewModel.Description;
            // A null tagged list is replaced with a new empty list, so the control and later reads
            // get a non-null list.
            _tagMediaViewModel.RecipientsTagged =
                aulaEditionMediaFileViewModel.RecipientsTaggedList ??
                new System.Collections.Generic.List<ProfileRecipientViewModel>();
            _tagAutoComplete.SetSelectedData(_tagMediaViewModel.RecipientsTagged);
        }

        private async void OnDone_Click(object sender, EventArgs e)
        {
            // The control values are copied into the view model first, so Save works on the user's
            // edits; a false result from Save leaves the fragment open.
            BindControlToViewModel();
            if (await _tagMediaViewModel.Save())
            {
                FinishTag();
            }
        }

        private async void FinishTag()
        {
            // Even after a successful save, a failed validation keeps the fragment open and skips
            // the finish callback.
            if (!(await ValidatorManager.Validate(_tagMediaViewModel, true, true)).Success)
            {
                return;
            }
            // The fragment is removed through the activity's fragment manager and then popped. The
            // callback runs last, once this screen is gone.
            var transaction = this.Activity.SupportFragmentManager.BeginTransaction();
            transaction.Remove(this);
            transaction.Commit();
            PopFragment();
            _onFinishedAction?.Invoke();
        }
        private void BindControlToViewModel()
        {
            // Only ProfileRecipientViewModel entries survive OfType; selected items of any other
            // type are dropped from RecipientsTagged.
            _tagMediaViewModel.RecipientsTagged = _tagAutoComplete.GetSelectedData()
                .OfType<ProfileRecipientViewModel>()
                .ToList();
            _tagMediaViewModel.Title = _edtTitleValue.Text;
            _tagMediaViewModel.Description = _edtDescriptionValue.Text;
        }

        private bool AreAllImagesInValidSize
        {
            get
            {
                // Only items whose PhysicalFileViewModel is an AndroidFileModel are checked. Null
                // values and other types are filtered out by OfType, so a list without such items
                // reaches IsValidImageSize empty.
                return _tagMediaViewModel.DataList.Select(data => data.PhysicalFileViewModel)
                    .OfType<AndroidFileModel>()
                    .IsValidImageSize();
            }
        }
        public void SetupResultRecyclerView()
        {
            // A decoration is added on every call, whether or not a layout manager already exists.
            _recyclerViewSelectedMedia.AddItemDecoration(new DimenDecoration(Context));
            // An existing layout manager is kept. Otherwise the column count comes from the 150
            // default width and the recycler's measured width.
            if (_recyclerViewSelectedMedia.GetLayoutManager() == null)
            {
                int spanRowCount = GridviewUtils.CalculateColumn(DefaultWidth, _recyclerViewSelectedMedia.MeasuredWidth, Activity);
                GridLayoutManager = new GridLayoutManager(Context, spanRowCount);
                _recyclerViewSelectedMedia.SetLayoutManager(GridLayoutManager);
            }

            _albumTagAdapter = new AlbumTagAdapter(_tagMediaViewModel.DataList);
            _recyclerViewSelectedMedia.SetAdapter(_albumTagAdapter);
            _albumTagAdapter.NotifyDataSetChanged();

            // The warning shows only when the media came from attachments and the size check
            // fails. When the media did not come from attachments, it stays Gone even if an image
            // fails.
            _tooLargeImageLayout.Visibility = AreAllImagesInValidSize || !_tagMediaViewModel.IsComingFromAttachments ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// Casts Activity to AppCompatActivity so the fragment's toolbar can become the support
        /// action bar, with the default title hidden.
        /// </summary>
        private void BindToolBar()
        {
            (Activity as AndroidX.AppCompat.App.AppCompatActivity).SetSupportActionBar(_toolbar);
            (Activity as AndroidX.AppCompat.App.AppCompatActivity).SupportActionBar.SetDisplayShowTitleEnabled(false);
            TextView toolbarTitle = (TextView)_toolbar.FindViewById(Resource.Id.TxtViewAlbumMediaTitle);
            toolbarTitle.Text = TagMediaViewModel.TextDetails;
            toolbarTitle.RequestFocus();

            // This view acts as the Done button; OnViewCreated attaches OnDone_Click to it after
            // BindViews returns.
            _toolbarRightTitle = (TextView)_toolbar.FindViewById(Resource.Id.TxtViewAlbumMediaOk);
            _toolbarRightTitle.Text = TagMediaViewModel.TextDone;

            toolbarTitle.ContentDescription = TagMediaViewModel.TextDetails;
            _toolbarRightTitle.ContentDescription = TagMediaViewModel.TextDone;

            _toolbar.SetBackgroundResource(Resource.Color.SecondaryBackground);
            toolbarTitle.SetTextColor(Color.White);
            _toolbarRightTitle.SetTextColor(Color.White);
        }

        private void BindViews(View view)
        {
            _toolbar = view.FindViewById<Toolbar>(Resource.Id.includedToolbar);
            _tvTagFollowing = view.FindViewById<TextView>(Resource.Id.TxtViewAlbumTagTagFollowing);
            _recyclerViewSelectedMedia = view.FindViewById<RecyclerView>(Resource.Id.RcvViewAlbumTagImages);

            _tvTitle = view.FindViewById<TextView>(Resource.Id.TxtViewAlbumTagTitle);
            _edtTitleValue = view.FindViewById<EditText>(Resource.Id.EdtTxtAlbumTagTitle);
            _edtTitleValue.Hint = TagMediaViewModel.TextWriteHere;

            _edtTitleValue.ContentDescription = TagMediaViewModel.TextTitle;

            _tvDescription = view.FindViewById<TextView>(Resource.Id.TxtViewAlbumTagDescription);
            _edtDescriptionValue = view.FindViewById<EditText>(Resource.Id.EdtTxtAlbumTagDescription);
            _edtDescriptionValue.Hint = TagMediaViewModel.TextWriteHere;
            _edtDescriptionValue.ContentDescription = TagMediaViewModel.TextDescription;

            _llTag = view.FindViewById<LinearLayout>(Resource.Id.LlTag);
            _tvTag = view.FindViewById<TextView>(Resource.Id.TxtViewAlbumTagTag);
            _tagAutoComplete = view.FindViewById<AutoCompleteControlEditor>(Resource.Id.AutoCompleteControlEditor);
            _recyclerViewTagTable = view.FindViewById<RecyclerView>(Resource.Id.RcvViewAlbumTagTagAutoCompleteItems);
            _titleViewGroup = view.FindViewById<ViewGroup>(Resource.Id.VwTitile);
            _descriptionViewGroup = view.FindViewById<ViewGroup>(Resource.Id.VwDescription);
            _tooLargeImageLayout = view.FindViewById<LinearLayout>(Resource.Id.SelectedItemsTooLargeImageLayout);
            _tooLargeImageText = view.FindViewById<TextView>(Resource.Id.SelectedItemsTooLargeImageText);
            // The warning stays hidden until SetupResultRecyclerView decides whether to show it.
            _tooLargeImageLayout.Visibility = ViewStates.Gone;
            _tooLargeImageText.Text = ImportMediaViewModel.TextImageTooLarge;

            _tvTagFollowing.Text = TagMediaViewModel.TextTagFollowing;
            _tvTitle.Text = TagMediaViewModel.TextTitle;
            _tvDescription.Text = TagMediaViewModel.TextDescription;
            _tvTag.Text = TagMediaViewModel.TextTag;

            var pageViewModel = _tagMediaViewModel.GetTagSelectionPageViewModel();
            // The autocomplete and its selection delegate share one page view model, and its
            // suggestions are listed in _recyclerViewTagTable.
            _tagAutoComplete.SetupControl(pageViewModel, new SearchRecipientAutoCompleteControlSelectionDelegate(pageViewModel, true), _recyclerViewTagTable);

            // Every change to the selection is routed through UpdateTagsList, which rewrites the
            // control's selection from the view model.
            _tagAutoComplete.OnSelectionResultChanged += UpdateTagsList;
            _tagAutoComplete.ContentDescription = TagMediaViewModel.TextAccessTagEditField;

            SetupValidationSubscription(view);
            BindToolBar();
        }

        private async System.Threading.Tasks.Task UpdateTagsList(System.Collections.Generic.IEnumerable<IControlWithText> selectedData)
        {
            // The raw selection is converted by the view model and written back to the control.
            // UpdateTagsRemovable runs only after RecipientsTagged holds the new list, and the
            // adapter is refreshed last.
            _tagMediaViewModel.RecipientsTagged = _tagMediaViewModel.GetRecipientsForTagging(selectedData);
            _tagAutoComplete.SetSelectedData(_tagMediaViewModel.RecipientsTagged);

            _tagMediaViewModel.UpdateTagsRemovable();
            _tagAutoComplete.UpdateAdapter();

        }

        private void SetupValidationSubscription(View view)
        {
            // Validation errors for the tag field are shown in the error layout placed under the
            // autocomplete in this view.
            _tagAutoComplete.SetupValidation(
                view.FindViewById<AulaValidationErrorTextLayout>(Resource.Id
                    .AutoCompleteControlEditor_ValidationErrorLayout));
        }
    }
}
