/*
 * Turns upcoming activity results into rows with one translated status line each. The abstract
 * base's factory picks a subclass by activity type, and returns null for types that have no
 * upcoming form. Each subclass copies only the time and person fields it needs, then fills a
 * translated template with string.Format when StatusString is read. The go-home, pick-up and
 * drop-off kinds also take a default-time flag, and when it is set they show a fallback text from
 * the page view model instead of the time.
 */
using TellaRa.Enums.ComeGo;
using TellaRa.Models.ComeGo.ActivityList;
using I18NPortable;

namespace TellaRa.ViewModels.ComeGo.ActivityList
{
    public abstract class FuturePresenceActivityItemViewModel : IPresenceActivityItem
    {
        public abstract string StatusString { get; }

        /// <summary>
        /// The entry-time flag goes only to drop-off, and the exit-time flag only to go-home and
        /// pick-up. The remaining kinds ignore both.
        /// </summary>
        public static FuturePresenceActivityItemViewModel FromResultViewModel(FuturePresenceActivityResultModel resultModel,
            bool isDefaultEntryTime, bool isDefaultExitTime)
        {
            switch (resultModel.ActivityType)
            {
                case ActivityTypeEnum.GO_HOME_WITH:
                    return new FuturePresenceActivityItemGoHomeWithViewModel(resultModel, isDefaultExitTime);
                case ActivityTypeEnum.PICKED_UP_BY:
                    return new FuturePresenceActivityItemPickupByViewModel(resultModel, isDefaultExitTime);
                case ActivityTypeEnum.SELF_DECIDER:
                    return new FuturePresenceActivityItemSelfDeciderViewModel(resultModel);
                case ActivityTypeEnum.SPARE_TIME:
                    return new FuturePresenceActivityItemSpareActivityViewModel(resultModel);
                case ActivityTypeEnum.SEND_HOME:
                    return new FuturePresenceActivityItemSendHomeViewModel(resultModel);
                case ActivityTypeEnum.DROP_OFF_TIME:
                    return new FuturePresenceActivityItemDropOffViewModel(resultModel, isDefaultEntryTime);
                // Callers must filter out this null for unmapped activity types.
                default: return null;
            }
        }

    }

    public class FuturePresenceActivityItemGoHomeWithViewModel : FuturePresenceActivityItemViewModel
    {
        public FuturePresenceActivityItemGoHomeWithViewModel(FuturePresenceActivityResultModel resultModel, bool isDefaultExitTime)
        {
            ExitTime = resultModel.ExitTime;
            ExitWith = resultModel.ExitWith;
            IsDefaultExitTime = isDefaultExitTime;
        }

        public string ExitTime { get; set; }
        public string ExitWith { get; set; }

        public bool IsDefaultExitTime { get; set; }
        public override string StatusString
        {
            get
            {
                // When the time is not default, ExitWith fills the first placeholder and ExitTime
                // the second.
                if (!IsDefaultExitTime)
                {
                    return string.Format("ACTIVITY_LIST_FUTURE_ACTIVITY_GO_HOME_WITH_TEXT".Translate(), ExitWith, ExitTime);
                }
                // When the exit time is default but a person is known, the time slot shows a
                // translated "not filled out" in parentheses instead.
                if (!string.IsNullOrEmpty(ExitWith))
                {
                    return string.Format("ACTIVITY_LIST_FUTURE_ACTIVITY_GO_HOME_WITH_TEXT".Translate(), ExitWith, "("+ "COME_GO_NOT_FILLED_OUT".Translate()+ ")");
                } 
               // This is reached only when the exit time is default and no person is given.
               return ActivityListPageViewModel.ACTIVITY_LIST_EXIT_TIME_NOT_SPECIFIED_TEXT;
            }
        }
    }

    public class FuturePresenceActivityItemPickupByViewModel : FuturePresenceActivityItemViewModel
    {
        public FuturePresenceActivityItemPickupByViewModel(FuturePresenceActivityResultModel resultModel, bool isDefaultExitTime)
        {
            ExitTime = resultModel.ExitTime;
            ExitWith = resultModel.ExitWith;
            IsDefaultExitTime = isDefaultExitTime;
        }

        public string ExitTime { get; set; }
        public string ExitWith { get; set; }

        public bool IsDefaultExitTime { get; set; }

        public override string StatusString
        {
            get
            {
                // Follows the same three-step fallback as the go-home text, but uses the pick-up
                // template.
                if (!IsDefaultExitTime)
                {
                    return string.Format("ACTIVITY_LIST_FUTURE_ACTIVITY_PICK_UP_BY_TEXT".Translate(), ExitWith, ExitTime);
                }
                if (!string.IsNullOrEmpty(ExitWith))
                {
                    return string.Format("ACTIVITY_LIST_FUTURE_ACTIVITY_PICK_UP_BY_TEXT".Translate(), ExitWith, "(" + "COME_GO_NOT_FILLED_OUT".Translate() + ")");
                    
                }
                 return ActivityListPageViewModel.ACTIVITY_LIST_EXIT_TIME_NOT_SPECIFIED_TEXT;
            }
        }
    }

    public class FuturePresenceActivityItemSelfDeciderViewModel : FuturePresenceActivityItemViewModel
    {
        public FuturePresenceActivityItemSelfDeciderViewModel(FuturePresenceActivityResultModel resultModel)
        {
            SelfDeciderStartTime = resultModel.SelfDeciderStartTime;
            SelfDeciderEndTime = resultModel.SelfDeciderEndTime;
        }

        public string SelfDeciderStartTime { get; set; }
        public string SelfDeciderEndTime { get; set; }
        /// <summary>
        /// The start time fills the first placeholder and the end time the second. These values are
        /// not checked, so empty values give an empty slot.
        /// </summary>
        public override string StatusString => string.Format("ACTIVITY_LIST_FUTURE_ACTIVITY_SELF_DECIDER_TEXT".Translate(), SelfDeciderStartTime, SelfDeciderEndTime);
    }

    public class FuturePresenceActivityItemSendHomeViewModel : FuturePresenceActivityItemViewModel
    {
        public FuturePresenceActivityItemSendHomeViewModel(FuturePresenceActivityResultModel resultModel)
        {
            ExitTime = resultModel.ExitTime;
        }

        public string ExitTime { get; set; }
        /// <summary>
        /// There is no default-time flag here, so the exit time is always formatted even when it is
        /// empty.
        /// </summary>
        public override string StatusString => string.Format("ACTIVITY_LIST_FUTURE_ACTIVITY_SEND_HOME_TEXT".Translate(), ExitTime);
    }

    public class FuturePresenceActivityItemDropOffViewModel : FuturePresenceActivityItemViewModel
    {
        public FuturePresenceActivityItemDropOffViewModel(FuturePresenceActivityResultModel resultModel, bool isDefaultEntryTime)
        {
            EntryTime = resultModel.EntryTime;
            IsDefaultEntryTime = isDefaultEntryTime;
        }

        public string EntryTime { get; set; }
        public bool IsDefaultEntryTime { get; set; }
        public override string StatusString
        {
            get
            {
                // Unlike the exit kinds, there is no person to fall back on, so a default entry
                // time goes straight to the not-specified text.
                if (!IsDefaultEntryTime)
                {
                    return string.Format("ACTIVITY_LIST_FUTURE_ACTIVITY_CHECK_IN_TEXT".Translate(), EntryTime);
                }
                return ActivityListPageViewModel.ACTIVITY_LIST_ENTRY_TIME_NOT_SPECIFIED_TEXT;
            }
        }
    }

    public class FuturePresenceActivityItemSpareActivityViewModel : FuturePresenceActivityItemViewModel
    {
        public FuturePresenceActivityItemSpareActivityViewModel(FuturePresenceActivityResultModel resultModel)
        {
            StartTime = resultModel.StartTime;
            EndTime = resultModel.EndTime;
        }

        public string StartTime { get; set; }
        public string EndTime { get; set; }
        /// <summary>
        /// Like the self-decider text, this formats start and end times without checking them.
        /// </summary>
        public override string StatusString => string.Format("ACTIVITY_LIST_FUTURE_ACTIVITY_SPARE_ACTIVITY_TEXT".Translate(), StartTime, EndTime);
    }
}
