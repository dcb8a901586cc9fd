/*
 * Turns recorded activity results into rows with one translated status line each. The abstract
 * base's factory picks a subclass by activity type, and sends every unlisted type to the checkout
 * row, so it never returns null. Check-in and checkout rows take a default-time flag that can
 * replace the time with a fallback text from the page view model. Sleeping and spare-time rows
 * format start and end times.
 */
using TellaRa.Enums.ComeGo;
using TellaRa.Models.ComeGo.ActivityList;
using I18NPortable;

namespace TellaRa.ViewModels.ComeGo.ActivityList
{
    public abstract class PastPresenceActivityItemViewModel : IPresenceActivityItem
    {
        public abstract string StatusString { get; }

        public static PastPresenceActivityItemViewModel FromResultViewModel(PastPresenceActivityResultModel resultModel,
            bool isDefaultEntryTime, bool isDefaultExitTime)
        {
            switch (resultModel.ActivityType)
            {
                // The entry-time flag goes only to check-in, and the exit-time flag only to
                // pick-up checkouts.
                case ActivityTypeEnum.DROP_OFF_TIME:
                    return new PastPresenceActivityItemCheckinViewModel(resultModel, isDefaultEntryTime);
                case ActivityTypeEnum.SLEEPING:
                    return new PastPresenceActivityItemSleepingViewModel(resultModel);
                case ActivityTypeEnum.SPARE_TIME:
                    return new PastPresenceActivityItemSpareActivityViewModel(resultModel);
                case ActivityTypeEnum.PICKED_UP_BY:
                    return new PastPresenceActivityItemCheckoutViewModel(resultModel, isDefaultExitTime);
                default:
                    // Other types are shown as checkouts with the flag forced to false, so their
                    // checkout time is always printed.
                    return new PastPresenceActivityItemCheckoutViewModel(resultModel, false);
            }
        }
    }

    public class PastPresenceActivityItemCheckinViewModel : PastPresenceActivityItemViewModel
    {
        public PastPresenceActivityItemCheckinViewModel(PastPresenceActivityResultModel resultModel, bool isDefaultEntryTime = false)
        {
            EntryTime = resultModel.CheckInTime;
            IsDefaultEntryTime = isDefaultEntryTime;
        }

        public bool IsDefaultEntryTime { get; set; }
        public string EntryTime { get; set; }

        public override string StatusString
        {
            get
            {
                // The check-in time is shown whenever it is not default or a time is present. The
                // fallback is used only when the time is default and EntryTime is empty.
                if (!IsDefaultEntryTime || !string.IsNullOrEmpty(EntryTime))
                {
                    return string.Format("ACTIVITY_LIST_PAST_ACTIVITY_CHECK_IN_TEXT".Translate(), EntryTime);
                }

                return ActivityListPageViewModel.ACTIVITY_LIST_ENTRY_TIME_NOT_SPECIFIED_TEXT;
            }
        }
    }

    public class PastPresenceActivityItemCheckoutViewModel : PastPresenceActivityItemViewModel
    {
        public PastPresenceActivityItemCheckoutViewModel(PastPresenceActivityResultModel resultModel, bool isDefaultExitTime)
        {
            CheckoutTime = resultModel.CheckoutTime;
            IsDefaultExitTime = isDefaultExitTime;
        }

        public bool IsDefaultExitTime { get; set; }
        public string CheckoutTime { get; set; }

        public override string StatusString
        {
            get
            {
                // Unlike check-in, a default exit time always gives the fallback, even when
                // CheckoutTime has a value.
                if (!IsDefaultExitTime)
                {
                    return string.Format("ACTIVITY_LIST_PAST_ACTIVITY_CHECK_OUT_TEXT".Translate(),
                        CheckoutTime);
                }
                return ActivityListPageViewModel.ACTIVITY_LIST_EXIT_TIME_NOT_SPECIFIED_TEXT;
            }
        }
    }

    public class PastPresenceActivityItemSleepingViewModel : PastPresenceActivityItemViewModel
    {
        public PastPresenceActivityItemSleepingViewModel(PastPresenceActivityResultModel resultModel)
        {
            StartTime = resultModel.StartTime;
            EndTime = resultModel.EndTime;
        }

        public string StartTime { get; set; }
        public string EndTime { get; set; }

        /// <summary>
        /// The start time fills the first placeholder and the end time the second, with no fallback
        /// for missing values.
        /// </summary>
        public override string StatusString => string.Format("ACTIVITY_LIST_PAST_ACTIVITY_SLEEPING_TEXT".Translate(), StartTime, EndTime);
    }

    public class PastPresenceActivityItemSpareActivityViewModel : PastPresenceActivityItemViewModel
    {
        public PastPresenceActivityItemSpareActivityViewModel(PastPresenceActivityResultModel resultModel)
        {
            StartTime = resultModel.StartTime;
            EndTime = resultModel.EndTime;
        }

        public string StartTime { get; set; }
        public string EndTime { get; set; }
        /// <summary>
        /// Uses the same start and end formatting as sleeping, but with the spare-activity
        /// template.
        /// </summary>
        public override string StatusString => string.Format("ACTIVITY_LIST_PAST_ACTIVITY_SPARE_ACTIVITY_TEXT".Translate(), StartTime, EndTime);
    }
}
