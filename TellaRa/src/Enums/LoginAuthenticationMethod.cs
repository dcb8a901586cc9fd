namespace TellaRa.Enums
{
    /// <summary>
    /// How strongly the user proved their identity at sign-in; the numbers are the stored
    /// sensitivity levels (MigrationsHelper accepts exactly 2, 3 and 9).
    /// </summary>
    public enum LoginAuthenticationMethod
    {
        Level2 = 2,
        Level3 = 3,
        Level9 = 9
    }
}
