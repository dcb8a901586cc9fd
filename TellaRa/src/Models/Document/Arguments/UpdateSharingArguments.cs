using System;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.Models.Document.Arguments
{
    /// <summary>
    /// The groups and profiles that the given documents are shared with after the update.
    /// </summary>
    public class UpdateSharingArguments : ICloneable
    {
        public UpdateSharingArguments(List<UpdateSharingArgumentsGroup> sharedGroups, List<UpdateSharingArgumentsInstProfile> sharedInstitutionProfiles, long[] documentIds)
        {
            SharedGroups = sharedGroups ?? new List<UpdateSharingArgumentsGroup>();
            SharedInstitutionProfiles = sharedInstitutionProfiles ?? new List<UpdateSharingArgumentsInstProfile>();
            DocumentIds = documentIds ?? Array.Empty<long>();
        }

        public List<UpdateSharingArgumentsGroup> SharedGroups { get; set; }

        public List<UpdateSharingArgumentsInstProfile> SharedInstitutionProfiles { get; set; }

        public long[] DocumentIds { get; set; }

        /// <summary>
        /// A copy with its own lists, so a copy's DocumentIds can be replaced without touching
        /// this one.
        /// </summary>
        public object Clone() => new UpdateSharingArguments(SharedGroups.ToList(), SharedInstitutionProfiles.ToList(), DocumentIds.ToArray());

        public class UpdateSharingArgumentsGroup
        {
            public long GroupId { get; set; }

            public bool CanEdit { get; set; }
        }

        public class UpdateSharingArgumentsInstProfile
        {
            public long InstitutionProfileId { get; set; }

            public bool CanEdit { get; set; }
        }
    }

    /// <summary>
    /// Removes the current user's own sharing of the given documents.
    /// </summary>
    public class RemoveSharingArguments
    {
        public RemoveSharingArguments(IEnumerable<long> documentIds)
        {
            DocumentIds = documentIds?.ToArray() ?? Array.Empty<long>();
        }

        public long[] DocumentIds { get; set; }
    }
}
