using TellaRa.DTOs.Calendar;

namespace TellaRa.Models.Configuration
{
    /// <summary>
    /// The privacy policy as the server sends it, with what changed since the last version.
    /// </summary>
    public class PrivacyPolicyResultModel
    {
        public HtmlDto Content { get; set; }

        public HtmlDto ChangesDescription { get; set; }
    }
}
