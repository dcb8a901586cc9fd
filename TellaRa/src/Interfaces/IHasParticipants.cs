/*
 * Exposes a settable list of participant recipient view models.
 */
using TellaRa.ViewModels;

namespace TellaRa.Interfaces;

public interface IHasParticipants
{
    List<ProfileRecipientViewModel> Participants { get; set; }
}
