using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels;
using TellaRa.ViewModels.ComeGo.GuardianOpeningHoursAndClosedDays;
using CellEnum = TellaRa.ViewModels.ComeGo.GuardianOpeningHoursAndClosedDays.OpeningHoursAndClosedDaysOverviewPageViewModel.OpeningHoursAndClosedDaysCellEnum;

namespace TellaRa.Droid.Activities.ComeGo.OpeningHoursAndClosedDays
{
    /// <summary>
    /// One institution's general opening hours, special opening hours and closed days, one table
    /// section each, as the view model lays them out.
    /// </summary>
    public class ComeGoOpeningHoursAndClosedDaysOverviewPageFragment : AulaBaseFragment, OpeningHoursAndClosedDaysPageOverviewInterface
    {
        protected override string MainModuleType => "presence";

        private readonly string _institutionCode;
        private OpeningHoursAndClosedDaysOverviewPageViewModel _viewModel;
        private RecyclerView _recyclerView;
        private View _progressIndicator;
        private OverviewAdapter _adapter;

        public ComeGoOpeningHoursAndClosedDaysOverviewPageFragment()
        {
        }

        public ComeGoOpeningHoursAndClosedDaysOverviewPageFragment(string institutionCode)
        {
            _institutionCode = institutionCode;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return inflater.Inflate(Resource.Layout.comego_opening_hours_overview_fragment, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            _recyclerView = view.FindViewById<RecyclerView>(Resource.Id.opening_hours_overview_list);
            _progressIndicator = view.FindViewById(Resource.Id.opening_hours_overview_progress);
            _recyclerView.SetLayoutManager(new LinearLayoutManager(Context));

            // The view model fetches in its constructor and calls back into this page, so the
            // views must be found first.
            _viewModel = new OpeningHoursAndClosedDaysOverviewPageViewModel(_institutionCode, this);
            _adapter = new OverviewAdapter(_viewModel);
            _recyclerView.SetAdapter(_adapter);
        }

        public void StartLoading()
        {
            ThreadingUtils.ExecuteOnMainThread(() => _progressIndicator.Visibility = ViewStates.Visible);
        }

        public void StopLoading()
        {
            ThreadingUtils.ExecuteOnMainThread(() => _progressIndicator.Visibility = ViewStates.Gone);
        }

        public void RefreshTableView()
        {
            ThreadingUtils.ExecuteOnMainThread(() => _adapter?.NotifyDataSetChanged());
        }

        private class OverviewAdapter : RecycleViewSectionAdapter
        {
            private readonly OpeningHoursAndClosedDaysOverviewPageViewModel _viewModel;

            public OverviewAdapter(OpeningHoursAndClosedDaysOverviewPageViewModel viewModel)
            {
                _viewModel = viewModel;
            }

            public override int SectionCount() => _viewModel.GetSectionCount();

            public override int ItemsInSectionCount(int section) => _viewModel.GetCellCount(section);

            public override int GetItemViewTypeForCell(IndexPath position) => 0;

            protected override RecyclerView.ViewHolder OnCreateViewHolderForCell(ViewGroup parent, int viewType) =>
                new ContentCellViewHolder(LayoutInflater.From(parent.Context)
                    .Inflate(Resource.Layout.comego_opening_hours_content_cell, parent, false));

            protected override RecyclerView.ViewHolder OnCreateViewHolderForSection(ViewGroup parent, int viewType) =>
                new HeaderCellViewHolder(LayoutInflater.From(parent.Context)
                    .Inflate(Resource.Layout.comego_opening_hours_header_cell, parent, false));

            protected override void OnBindViewHolderForCell(RecyclerView.ViewHolder holder, IndexPath indexPath)
            {
                _viewModel.SetContentCellData(indexPath.Section, indexPath.Row, (ContentCellViewHolder)holder);
            }

            protected override void OnBindViewHolderForSection(RecyclerView.ViewHolder holder, int section)
            {
                var headerType = _viewModel.GetHeaderType(section);
                var headerCell = (HeaderCellViewHolder)holder;
                // A recycled header may still show another section's title; Unknown binds nothing.
                headerCell.ResetCell();
                if (headerType != CellEnum.Unknown)
                    _viewModel.SetHeaderCellData(headerType, headerCell);
            }
        }

        private class ContentCellViewHolder : RecyclerView.ViewHolder, OpeningHoursAndClosedDaysContentCellViewInterface
        {
            private readonly TextView _title;
            private readonly TextView _content;

            public ContentCellViewHolder(View itemView) : base(itemView)
            {
                _title = itemView.FindViewById<TextView>(Resource.Id.opening_hours_content_title);
                _content = itemView.FindViewById<TextView>(Resource.Id.opening_hours_content_text);
            }

            public void SetText(string title, string content, string titleAccessibility, string contentAccessibility)
            {
                _title.Text = title;
                _content.Text = content;
                _title.ContentDescription = titleAccessibility;
                _content.ContentDescription = contentAccessibility;
            }
        }

        private class HeaderCellViewHolder : RecyclerView.ViewHolder, OpeningHoursAndClosedDaysHeaderCellViewInterface
        {
            private readonly TextView _header;

            public HeaderCellViewHolder(View itemView) : base(itemView)
            {
                _header = itemView.FindViewById<TextView>(Resource.Id.opening_hours_header_text);
            }

            public void SetText(string header)
            {
                _header.Text = header;
                _header.Visibility = ViewStates.Visible;
            }

            public void SetEmptyCell()
            {
                _header.Text = string.Empty;
                _header.Visibility = ViewStates.Visible;
            }

            public void ResetCell()
            {
                _header.Text = string.Empty;
                _header.Visibility = ViewStates.Gone;
            }
        }
    }
}
