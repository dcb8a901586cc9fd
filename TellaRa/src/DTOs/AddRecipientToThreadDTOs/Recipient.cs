/*
 * Carries one recipient being added to a message thread, with profile and institution identifiers,
 * contact details and relations. Its role arrives as a string and is mapped to a PortalRole when
 * read.
 */
using System.Collections.Generic;
using TellaRa.Enums;
using TellaRa.Mapper;
using TellaRa.Models.Groups;

namespace TellaRa.DTOs.AddRecipientToThreadDTOs
{
    public class Recipient
    {
        public long ProfileId { get; set; }
        public string Role { get; set; }
        /// <summary>
        /// Computed through the shared mapper on every read and never cached, so changing Role
        /// changes the result.
        /// </summary>
        public PortalRole PortalRole => AutoMapperConfig.AulaMapper.Map<PortalRole>(Role);
        public string Email { get; set; }
        public string InstitutionCode { get; set; }
        public string DisplayName { get; set; }
        public long InstitutionProfileId { get; set; }
        public List<RecipientRelation> Relations { get; set; }
    }
}
