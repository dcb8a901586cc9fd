namespace TellaRa.Models.Configuration
{
    /// <summary>
    /// Asks for the notice shown on the login page of one app, e.g. Platform "android-private".
    /// </summary>
    public class LoginImportantInformationRequestModel
    {
        public string Platform { get; set; }
    }
}
