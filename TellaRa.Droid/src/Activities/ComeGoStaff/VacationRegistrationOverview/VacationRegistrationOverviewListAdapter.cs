/*
 * Feeds the vacation registration list as a single section whose header is a thin separator. The
 * row count comes from VacationRegistrationCellCount, while ShownVacationRegistrationCount decides
 * between the no-data cell and real cells. Real rows are bound by letting the view model fill the
 * holder through GetCell, and binding the last shown row asks the view model for the next page.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.ComeGoStaff.WeekOverview;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels;
using TellaRa.ViewModels.ComeGo.VacationRegistrationOverview;

namespace TellaRa.Droid.Activities.ComeGoStaff.VacationRegistrationOverview;

public class VacationRegistrationOverviewListAdapter : RecycleViewSectionAdapter
{
    private VacationRegistrationOverviewViewModel _vacationRegistrationOverviewViewModel;
    private readonly HandlingStressClickHelper _stressClickHelper = new();
    /// <summary>
    /// View types: 0 when there is nothing to show, 1 for a registration row.
    /// </summary>
    protected const int NO_DATA_CELL_VIEW_TYPE = 0;
    protected const int NORMAL_DATA_CELL_VIEW_TYPE = 1;

    public VacationRegistrationOverviewListAdapter(VacationRegistrationOverviewViewModel vacationRegistrationOverviewViewModel)
    {
        _vacationRegistrationOverviewViewModel = vacationRegistrationOverviewViewModel;
    }

    public override int ItemsInSectionCount(int section)
    {
        return _vacationRegistrationOverviewViewModel.VacationRegistrationCellCount();
    }

    public override int SectionCount()
    {
        return 1;
    }

    /// <summary>
    /// Chosen for the whole list, not per row. With zero shown registrations, or no view model,
    /// every cell uses the no-data layout.
    /// </summary>
    public override int GetItemViewTypeForCell(IndexPath position)
    {
        if ((_vacationRegistrationOverviewViewModel?.ShownVacationRegistrationCount ?? 0) == 0)
            return NO_DATA_CELL_VIEW_TYPE;

        return NORMAL_DATA_CELL_VIEW_TYPE;
    }

    protected override void OnBindViewHolderForCell(RecyclerView.ViewHolder holder, IndexPath indexPath)
    {
        // Rows at or beyond the shown count are no-data rows; with 0 shown and one cell reported,
        // row 0 binds the no-data label. The label is set again here because a recycled holder may
        // have been created with an older label.
        if (_vacationRegistrationOverviewViewModel?.ShownVacationRegistrationCount <= indexPath.Row)
        {
            var vacationRegistrationOverviewNoDataItemViewHolder = (NoDataWeekOverviewItemViewHolder)holder;
            vacationRegistrationOverviewNoDataItemViewHolder.SetNoDataLabel(_vacationRegistrationOverviewViewModel.NoDataLabel);
            return;
        }

        var vacationRegistrationOverviewItemViewHolder = (VacationRegistrationOverviewItemViewHolder)holder;

        _vacationRegistrationOverviewViewModel.GetCell(indexPath.Row, vacationRegistrationOverviewItemViewHolder);

        // Binding the final shown row triggers paging. With 25 shown, binding row 24 calls
        // LoadNextPage through _stressClickHelper.
        if (indexPath.Row == _vacationRegistrationOverviewViewModel?.ShownVacationRegistrationCount - 1)
        {
            _stressClickHelper.Run(() =>
            {
                _vacationRegistrationOverviewViewModel.LoadNextPage();
            });
        }
    }

    /// <summary>
    /// The section header is a plain separator, so there is nothing to bind.
    /// </summary>
    protected override void OnBindViewHolderForSection(RecyclerView.ViewHolder holder, int section)
    {
    }

    protected override RecyclerView.ViewHolder OnCreateViewHolderForCell(ViewGroup parent, int viewType)
    {
        if (viewType == NO_DATA_CELL_VIEW_TYPE)
        {
            var noDataItemItemViewHolder = new NoDataWeekOverviewItemViewHolder(LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.item_no_data_comego_week_overview, parent, false));
            noDataItemItemViewHolder.SetNoDataLabel(_vacationRegistrationOverviewViewModel.NoDataLabel);
            return noDataItemItemViewHolder;
        }
        return new VacationRegistrationOverviewItemViewHolder(LayoutInflater.From(parent.Context)
            .Inflate(Resource.Layout.fragment_vacation_registration_overview_item, parent, false));
    }

    protected override RecyclerView.ViewHolder OnCreateViewHolderForSection(ViewGroup parent, int viewType)
    {
        // Full-width separator 2 dp high, converted to pixels for the current screen.
        var sepratorItemLayoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, MeasureUnitUtils.ConvertDpToPixels(2));
        return new EmptyViewHolder(new View(parent.Context) { LayoutParameters = sepratorItemLayoutParams });
    }
}
