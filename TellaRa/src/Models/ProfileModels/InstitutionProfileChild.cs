/*
 * The child variant of the institution profile, with the same extra fields. Unlike
 * InstitutionProfile, its institution and municipality codes and names are plain settable strings
 * rather than values read from a nested Institution, and it has no group home id.
 */
using System;
using System.Collections.Generic;
using TellaRa.Enums;
using TellaRa.Models.Common.Api.Files.Parameters;

namespace TellaRa.Models.ProfileModels
{
    public class InstitutionProfileChild : InstitutionProfileBase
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
        public string InstitutionCode { get; set; }
        public string InstitutionName { get; set; }
        public string MunicipalityCode { get; set; }
        public string MunicipalityName { get; set; }
    }
}
