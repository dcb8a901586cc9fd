namespace TellaRa.Enums
{
    /// <summary>
    /// Kind of a bookable resource category; locations are listed apart from other resources.
    /// </summary>
    public enum ResourceType
    {
        Other,
        Location,
        ExtraLocation
    }
}
