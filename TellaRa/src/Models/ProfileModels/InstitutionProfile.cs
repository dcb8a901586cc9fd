/*
 * A full institution profile that extends the shared base with role, block flags, contact details,
 * relations and group home. The institution code, institution name and municipality fields are
 * read from the nested Institution, and all of them are null when Institution is null.
 */
using System;
using System.Collections.Generic;
using TellaRa.Enums;
using TellaRa.Models.Common.Api.Files.Parameters;
using TellaRa.Models.Institutions;

namespace TellaRa.Models.ProfileModels
{
    public class InstitutionProfile : InstitutionProfileBase
    {
        public InstitutionRole InstitutionRole { get; set; }
        public bool CommunicationBlock { get; set; }
        public bool UploadBlock { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public Address Address { get; set; }
        public DateTime? Birthday { get; set; }
        public List<RelationProfile> Relations { get; set; }
        public bool Alias { get; set; }
        public long? GroupHomeId { get; set; }
        public InstitutionIdentity Institution { get; set; }

        /// <summary>
        /// These four are read-only, so they change only when Institution is replaced.
        /// </summary>
        public string InstitutionCode => Institution?.InstitutionCode;
        public string InstitutionName => Institution?.InstitutionName;
        public string MunicipalityCode => Institution?.MunicipalityCode;
        public string MunicipalityName => Institution?.MunicipalityName;
    }
}
