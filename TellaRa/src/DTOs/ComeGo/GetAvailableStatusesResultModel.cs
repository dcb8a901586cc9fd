/*
 * Result wrapper that carries the available presence statuses as a list of view models.
 */
using TellaRa.ViewModels.ComeGo.PresenceDataViewModels;
using System.Collections.Generic;

namespace TellaRa.DTOs.ComeGo
{
    public class GetAvailableStatusesResultModel
    {
        /// <summary>
        /// List of available status
        /// </summary>
        public List<AvailablePresenceStatusViewModel> AvailableStatus { get; set; }
    }
}
