/*
 * Converts an integer to Consent only when a member has that exact value; otherwise it throws
 * NotSupportedException.
 */
namespace TellaRa.Enums.Consents;

public static class ConsentIdEnumHelpers {
    public static Consent ToEnum(Int32 consentId)
    {
        if (Enum.IsDefined(typeof(Consent), consentId))
            return (Consent)consentId;
        throw new NotSupportedException("Consent of this ID is not supported");
    }
}
