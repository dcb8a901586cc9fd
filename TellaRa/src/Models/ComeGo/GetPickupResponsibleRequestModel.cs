/*
 * Request body listing the students whose pickup responsibles are fetched.
 */
using System.Collections.Generic;
using System.Linq;
using TellaRa.Enums;

namespace TellaRa.Models.ComeGo
{
    public class GetPickupResponsibleRequestModel
    {
        public GetPickupResponsibleRequestModel(IEnumerable<long> uniStudentIds)
        {
            // ToArray copies the sequence, so later changes to the source don't reach the request;
            // a null source throws.
            UniStudentIds = uniStudentIds.ToArray();
        }

        public long[] UniStudentIds { get; set; }
    }
}
