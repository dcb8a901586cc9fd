/*
 * Opens with a DocumentRevisionPageViewModel handed over through a static field and loads the
 * first revisions while a progress view is shown. After that, a scroll listener pulls later pages.
 * RevisionAdapter keeps no copy of the data and reads the view model's Revisions directly, so each
 * load must be followed by a notify call before the list shows the new rows. RevisionViewHolder
 * builds each row from one revision and the document name.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomListeners;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.Document.SecureDocument.Revision;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace TellaRa.Droid.Activities.Document.SecureDocuments.Revision;

/// <summary>
/// The history of a secure document: one row per revision with its date, who made it and what
/// changed. The next page loads when the list is scrolled to its end.
/// </summary>
[Activity(ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize,
    Theme = "@style/AulaDetailsPageMaterialTheme",
    Exported = false)]
public class SecureDocumentViewRevisionActivity : AulaBaseAppCompatActivity
{
    /// <summary>
    /// Hands the view model from NewIntent to OnCreate, because it is not put into the Intent.
    /// </summary>
    private static DocumentRevisionPageViewModel _pendingViewModel;

    /// <summary>
    /// Taken from _pendingViewModel in OnCreate; RevisionAdapter works on this same instance.
    /// </summary>
    private DocumentRevisionPageViewModel _viewModel;
    private RevisionAdapter _adapter;
    private View _progressView;
    /// <summary>
    /// Guards LoadNextRevisions, so scroll events that arrive while a page is loading do not start
    /// a second load.
    /// </summary>
    private bool _isLoading;

    public static Intent NewIntent(Context context, DocumentRevisionPageViewModel viewModel)
    {
        // Each call overwrites the field, so the next OnCreate gets the view model of the latest
        // NewIntent.
        _pendingViewModel = viewModel;
        return new Intent(context, typeof(SecureDocumentViewRevisionActivity));
    }

    protected override async void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        // Returns before the static field is read or cleared.
        if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
            return;

        _viewModel = _pendingViewModel;
        // Cleared after reading, so the static field holds the view model only between NewIntent
        // and OnCreate.
        _pendingViewModel = null;
        SetContentView(Resource.Layout.activity_secure_document_view_revision);

        var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
        SetSupportActionBar(toolbar);
        SupportActionBar.SetDisplayShowTitleEnabled(false);
        toolbar.FindViewById<TextView>(Resource.Id.toolbar_generic_title_btn_text).Text = DocumentRevisionPageViewModel.PageTitleText;
        toolbar.FindViewById<Button>(Resource.Id.toolbar_generic_right_btn).Visibility = ViewStates.Gone;

        _progressView = FindViewById(Resource.Id.progress_bar_container);
        _adapter = new RevisionAdapter(_viewModel);
        var recyclerView = FindViewById<RecyclerView>(Resource.Id.secure_document_revision_list);
        recyclerView.SetLayoutManager(new LinearLayoutManager(this));
        recyclerView.SetAdapter(_adapter);
        // ScrollDownDetector calls OnBottomReached when the end is reached; LoadNextRevisions
        // decides on its own whether a load is due.
        recyclerView.AddOnScrollListener(new ScrollDownDetector { OnBottomReached = LoadNextRevisions });

        _progressView.Visibility = ViewStates.Visible;
        // OnCreate is async void, so everything below runs only after the first page has arrived.
        await _viewModel.LoadInitialRevisions();
        if (!ServiceOperationUtils.CheckIfShouldContinue(this))
            return;
        _progressView.Visibility = ViewStates.Gone;
        // A full refresh, because the adapter had no rows before this first load.
        _adapter.NotifyDataSetChanged();
    }

    private async void LoadNextRevisions()
    {
        // No load starts while another runs, and none starts once the view model reports no more
        // entries.
        if (_isLoading || !_viewModel.IsMoreEntriesToLoad)
            return;
        _isLoading = true;
        List<int> newIndexes = await _viewModel.LoadNextRevisions();
        // The guard is reset before the state check, so a load that ends after the page has
        // stopped still frees it.
        _isLoading = false;
        if (!ServiceOperationUtils.CheckIfShouldContinue(this))
            return;
        // The new indexes are taken as consecutive positions beginning at the first one. Example:
        // indexes 20 to 29 give NotifyItemRangeInserted(20, 10). A null or empty result inserts
        // nothing.
        if (newIndexes?.Count > 0)
            _adapter.NotifyItemRangeInserted(newIndexes[0], newIndexes.Count);
    }

    private class RevisionAdapter : RecyclerView.Adapter
    {
        private readonly DocumentRevisionPageViewModel _viewModel;

        public RevisionAdapter(DocumentRevisionPageViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        /// <summary>
        /// Read from the view model each time, so the count grows with every loaded page.
        /// </summary>
        public override int ItemCount => _viewModel.Revisions.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            => new RevisionViewHolder(LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.secure_document_revision_item, parent, false));

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            => ((RevisionViewHolder)holder).SetData(_viewModel.Revisions[position], _viewModel.DocumentName);
    }

    private class RevisionViewHolder : RecyclerView.ViewHolder
    {
        private readonly TextView _titleTextView;
        private readonly TextView _dateTextView;
        private readonly TextView _creatorTextView;
        private readonly TextView _changeTypeTextView;

        public RevisionViewHolder(View itemView) : base(itemView)
        {
            _titleTextView = itemView.FindViewById<TextView>(Resource.Id.secure_document_revision_title);
            _dateTextView = itemView.FindViewById<TextView>(Resource.Id.secure_document_revision_date);
            _creatorTextView = itemView.FindViewById<TextView>(Resource.Id.secure_document_revision_creator);
            _changeTypeTextView = itemView.FindViewById<TextView>(Resource.Id.secure_document_revision_change_type);
        }

        public void SetData(DocumentRevisionItemViewModel revision, string documentName)
        {
            // The revision builds its title text from the document name held by the page view
            // model.
            _titleTextView.Text = revision.DocumentTitleString(documentName);
            // Each line is a label from DocumentRevisionItemViewModel, a space, and then the
            // revision's value.
            _dateTextView.Text = DocumentRevisionItemViewModel.RevisionDateText + " " + revision.CreatedDateString;
            _creatorTextView.Text = DocumentRevisionItemViewModel.RevisionCreatorText + " " + revision.CreatorString;
            _changeTypeTextView.Text = DocumentRevisionItemViewModel.RevisionChangeTypeText + " " + revision.ChangeTypeString;
        }
    }
}
