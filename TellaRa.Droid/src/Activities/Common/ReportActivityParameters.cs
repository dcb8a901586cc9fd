/*
 * Carries the report view model and an optional success callback from the caller to
 * ReportActivity; without a callback nothing runs after a successful report.
 */
using System;
using TellaRa.ViewModels.ReportContent;

namespace TellaRa.Droid.Activities.Common
{
    public class ReportActivityParameters
    {
        public ReportContentPageViewModel ViewModel { get; set; }
        public Action<ReportContentPageViewModel> OnReportSuccessAction { get; set; }

        public ReportActivityParameters(ReportContentPageViewModel viewModel, Action<ReportContentPageViewModel> onReportSuccess = null)
        {
            ViewModel = viewModel;
            OnReportSuccessAction = onReportSuccess;
        }
    }
}
