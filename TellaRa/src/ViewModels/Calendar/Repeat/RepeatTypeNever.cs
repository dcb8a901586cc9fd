/*
 * The no-repeat choice: it supplies only its translated label and leaves resource query parameters
 * unchanged when bound.
 */
using TellaRa.Enums.Calendar;
using TellaRa.Models.Resources.RequestModels;
using I18NPortable;

namespace TellaRa.ViewModels.Calendar.Repeat
{
    public class RepeatTypeNever : RepeatTypeData
    {
        public override string DisplayText
        {
            get { return "CALENDAR_TITLE_NEVER_REPEAT".Translate(); }
        }

        public override void BindTo(GetCalendarResourcesParameters getResourceParameters)
        {
        }
    }
}
