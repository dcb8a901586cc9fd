/*
 * Created media items plus a flag for whether all images have valid consents.
 */
using System.Collections.Generic;

namespace TellaRa.Models.Common.Api.Files.Result
{
    public class CreateMediaResult
    {
        public bool AllImagesHasValidConsents { get; set; }

        public List<AulaFileResultDto> Media { get; set; }
    }
}
