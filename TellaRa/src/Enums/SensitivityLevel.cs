namespace TellaRa.Enums
{
    /// <summary>
    /// Sensitivity of a thread as the API sends it (1 to 3); Level3 marks a sensitive thread,
    /// Level2 an ordinary one.
    /// </summary>
    public enum SensitivityLevel
    {
        Level1 = 1,
        Level2 = 2,
        Level3 = 3
    }
}
