/*
 * Holds a numeric presence status id and exposes the same value cast to PresenceStatusEnum.
 */
using TellaRa.Enums.ComeGo;

namespace TellaRa.ViewModels.ComeGo.PresenceDataViewModels
{
    public class AvailablePresenceStatusViewModel
    {
        public int                 Id     { get; set; }
        public PresenceStatusEnum Status => (PresenceStatusEnum) Id;
    }
}
