/*
 * A page of common files with the full count; CommonFiles starts empty, not null.
 */
using System.Collections.Generic;

namespace TellaRa.Models.Document.Results
{
    public class GetCommonFilesResult
    {
        public int TotalCount { get; set; }

        public List<CommonFileDto> CommonFiles { get; set; } = new List<CommonFileDto>();
    }
}
