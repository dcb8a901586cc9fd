namespace TellaRa.Enums
{
    /// <summary>
    /// The kind of an institution, as the profile's institutions carry it.
    /// </summary>
    public enum InstitutionTypeEnum
    {
        Unknown,
        School,
        Daycare,
        Municipality,
        Central,
        Other
    }
}
