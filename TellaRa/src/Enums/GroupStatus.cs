namespace TellaRa.Enums
{
    /// <summary>A group's status as the backend names it; GroupMapper reads any other text as Unidentified.</summary>
    public enum GroupStatus
    {
        Unidentified,
        Active,
        Inactive
    }
}
