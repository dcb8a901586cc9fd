/*
 * Lists the institution profile ids whose master data is wanted, plus a flag for administration
 * requests.
 */
using System.Collections.Generic;

namespace TellaRa.Models.ProfileModels.Argument
{
    public class ProfileMasterDataArgument
    {
        public List<long>  InstProfileIds { get; set; }

        public bool FromAdministration { get; set; }
    }
}
