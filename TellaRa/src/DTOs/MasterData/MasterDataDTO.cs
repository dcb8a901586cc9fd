/*
 * Master data response carrying a list of profile view models.
 */
using TellaRa.ViewModels.MasterData;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TellaRa.DTOs.MasterData
{
    public class MasterDataDTO
    {
        public List<MasterDataModelViewModel> Profiles { get; set; }
    }
}
