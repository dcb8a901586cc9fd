namespace TellaRa.Enums.Calendar
{
    /// <summary>
    /// A teacher's role in a lesson. NotChosen stands for a role the server did not name.
    /// </summary>
    public enum ParticipantRole
    {
        NotChosen,
        PrimaryTeacher,
        HelpTeacher,
        SubstituteTeacher
    }
}
