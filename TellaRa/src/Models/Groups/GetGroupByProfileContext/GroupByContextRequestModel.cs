/*
 * Carries the institution codes and child institution profile ids used to ask for groups in a
 * profile context, and turns them into the request body.
 */
using TellaRa.Models.Common.Api.Files.Parameters;

namespace TellaRa.Models.Groups.GetGroupByProfileContext
{
    /// <summary>
    /// Request model for getting groups by a profile context.
    /// </summary>
    public class GroupByContextRequestModel
    {
        public string[] InstitutionCodes { get; set; }

        public long[] ChildInstitutionProfileIds { get; set; }

        /// <summary>
        /// Builds an anonymous object whose property names are the camelCase keys of the body. A
        /// null array is passed through as null rather than as an empty list.
        /// </summary>
        public object ToApiObject()
        {
            return new
            {
                childInstitutionProfileIds = ChildInstitutionProfileIds,
                institutionCodes = InstitutionCodes
            };
        }
    }
}
