/*
 * Describes an item with an id and a landscape image that can test whether it belongs to a
 * calendar event or a birthday.
 */
using TellaRa.ViewModels;
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.Calendar.Birthday;

namespace TellaRa.Interfaces.Calendar;

public interface ILandscapeEntity
{
    long EntityId { get; }

    ImageViewModel LandscapeImageViewModel { get; }

    bool BelongToEvent(BaseEventViewModel ev);

    bool BelongToBirthdayEvent(BirthdayViewModel birthday);
}
