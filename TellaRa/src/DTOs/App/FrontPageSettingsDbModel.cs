/*
 * Holds a single boolean front-page setting for messages.
 */
namespace TellaRa.DTOs.App
{
    public class FrontPageSettingsDbModel
    {
        public bool Messages { get; set; }
    }
}
