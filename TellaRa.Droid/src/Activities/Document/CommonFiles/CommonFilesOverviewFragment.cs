/*
 * Builds a paged list of common files over one CommonFilesOverviewViewModel that the fragment and
 * its adapter share. The adapter reads the view model's CommonFiles list directly, so each load is
 * followed by a full NotifyDataSetChanged rather than item-level updates. The first display and
 * every sort choice go through Refresh, and reaching the list's end goes through OnBottomReached.
 * A tap travels from the adapter's click handler back to OnFileClicked. _adapter is set before the
 * first Refresh runs.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomListeners;
using TellaRa.Droid.CustomViews.OrderingView;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Utils.Document;
using TellaRa.ViewModels.Document.CommonFiles.Overview;

namespace TellaRa.Droid.Activities.Document.CommonFiles;

/// <summary>
/// The common files page of the documents module: the files that CommonFilesOverviewViewModel
/// loads, a page more at the list's end, sorted by the option chosen in the ordering view (a tap
/// on the chosen one turns its order round). A file whose scan allows it opens as a secure
/// document's attachment does (a PDF or Word file in another app, any other file downloaded), and
/// its badge notifications are deleted; a file still being scanned can't be tapped.
/// </summary>
public class CommonFilesOverviewFragment : AulaBaseFragment
{
    private readonly CommonFilesOverviewViewModel _viewModel = new CommonFilesOverviewViewModel();
    private CommonFileAdapter _adapter;

    protected override string MainModuleType => "documents";

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        => inflater.Inflate(Resource.Layout.fragment_common_files_overview, container, false);

    public override async void OnViewCreated(View view, Bundle savedInstanceState)
    {
        base.OnViewCreated(view, savedInstanceState);
        var ordering = view.FindViewById<OrderingView>(Resource.Id.commonFilesOrderingView);
        ordering.TitleLabel.Text = CommonFilesOverviewViewModel.SORT_BTN_TXT;
        ordering.SetData(_viewModel.Sorts.PossibleSortTypes);
        // The chosen sort passed to the delegate is not used here; every choice triggers a full
        // Refresh.
        ordering.OnFilterItemChosenDelegate += async sort => await Refresh();
        var list = view.FindViewById<RecyclerView>(Resource.Id.commonFilesRecyclerView);
        _adapter = new CommonFileAdapter(_viewModel, OnFileClicked);
        list.SetLayoutManager(new LinearLayoutManager(Context));
        list.SetAdapter(_adapter);
        // ScrollDownDetector calls OnBottomReached when the list is scrolled to its end, and that
        // fetches the next page.
        list.AddOnScrollListener(new ScrollDownDetector { OnBottomReached = OnBottomReached });
        await Refresh();
    }

    private async System.Threading.Tasks.Task Refresh()
    {
        // The redraw waits until the data has arrived and happens only if CheckIfShouldContinue
        // still passes after the await.
        await _viewModel.RefreshData();
        if (this.CheckIfShouldContinue())
        {
            _adapter.NotifyDataSetChanged();
        }
    }

    private async void OnBottomReached()
    {
        // This short-circuits in order. No request is made when ShouldLoadMore is false, and there
        // is no redraw when the page comes back empty or the fragment should not continue. For
        // example, a page of 0 files leaves the list as it is.
        if (_viewModel.ShouldLoadMore && (await _viewModel.LoadMoreData()).Count > 0 && this.CheckIfShouldContinue())
        {
            _adapter.NotifyDataSetChanged();
        }
    }

    private async void OnFileClicked(CommonFileSimpleViewModel file)
    {
        var content = file.CommonFileDto.Attachment.File;
        await DocumentHelper.ProcessUIForFile(Context, content.Name, content.Url);
        // The notification is deleted only after the open step has been awaited.
        await _viewModel.DeleteNotification(file);
    }

    private class CommonFileAdapter : RecyclerView.Adapter
    {
        private readonly CommonFilesOverviewViewModel _viewModel;
        private readonly Action<CommonFileSimpleViewModel> _onClick;

        public CommonFileAdapter(CommonFilesOverviewViewModel viewModel, Action<CommonFileSimpleViewModel> onClick)
        {
            _viewModel = viewModel;
            _onClick = onClick;
        }

        /// <summary>
        /// This counts the view model's live list, so the count matches the rows only once
        /// NotifyDataSetChanged has followed each load.
        /// </summary>
        public override int ItemCount => _viewModel.CommonFiles.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var holder = new CommonFileViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.cell_common_file, parent, false));
            // The handler reads AdapterPosition at tap time rather than at creation, because
            // holders are reused for other rows. A position of -1 (no position) or one past the
            // list's end is ignored.
            holder.ItemView.Click += (s, e) =>
            {
                if (holder.AdapterPosition >= 0 && holder.AdapterPosition < ItemCount)
                {
                    _onClick(_viewModel.CommonFiles[holder.AdapterPosition]);
                }
            };
            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var file = _viewModel.CommonFiles[position];
            var view = holder.ItemView;
            // Enabled is set from the scan status on every bind, so a recycled row never keeps the
            // previous file's state.
            view.Enabled = file.IsEnabledBasedOnScanStatus;
            view.ContentDescription = file.TitleString + " " + CommonFileSimpleViewModel.AccessDownloadFile;
            view.FindViewById<TextView>(Resource.Id.commonFileTitle).Text = file.TitleString;
            view.FindViewById<TextView>(Resource.Id.commonFileInstitution).Text = file.InstitutionString;
            view.FindViewById<TextView>(Resource.Id.commonFileUpdated).Text = CommonFileSimpleViewModel.UpdatedAtTitleLabel + " " + file.UpdatedString;
            var badge = view.FindViewById<TextView>(Resource.Id.commonFileBadge);
            badge.Text = CommonFileSimpleViewModel.NEW_TEXT;
            // The badge is set to Gone rather than Invisible, so a row without it keeps no space
            // for it.
            badge.Visibility = file.HasBadge ? ViewStates.Visible : ViewStates.Gone;
        }
    }

    private class CommonFileViewHolder : RecyclerView.ViewHolder
    {
        public CommonFileViewHolder(View itemView) : base(itemView)
        {
        }
    }
}
