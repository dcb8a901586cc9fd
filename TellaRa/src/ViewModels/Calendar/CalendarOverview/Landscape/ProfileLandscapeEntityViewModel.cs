/*
 * One profile entry in the landscape calendar, tying a key id and an image to the institution
 * profile ids that decide which events it matches; birthdays never match.
 */
using TellaRa.Interfaces.Calendar;
using TellaRa.ViewModels.Calendar.Birthday;

namespace TellaRa.ViewModels.Calendar.CalendarOverview.Landscape
{
    public class ProfileLandscapeEntityViewModel : IProfileLandscapeEntityViewModel
    {
        public ProfileLandscapeEntityViewModel(long keyId, List<long> instProfileIds, ImageViewModel imageViewModel)
        {
            LandscapeImageViewModel = imageViewModel;
            InstProfileIds = instProfileIds;
            EntityId = keyId;
        }

        public ImageViewModel LandscapeImageViewModel { get; }

        public long EntityId { get; }

        public virtual List<long> InstProfileIds { get; }

        public bool BelongToBirthdayEvent(BirthdayViewModel birthday)
        {
            return false; //for now birthdays cannot be filtered per profile
        }

        public bool BelongToEvent(BaseEventViewModel ev)
        {
            // Matches when any of the profile ids belongs to the event; an empty id list matches
            // nothing.
            return InstProfileIds.Any(instId => ev.BelongsToInstitutionProfileId(instId));
        }
    }
}
