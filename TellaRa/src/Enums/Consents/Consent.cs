/*
 * Consent identifiers with explicit, non-contiguous numbers: 15, 29 and 99999 for OTHERS.
 */
namespace TellaRa.Enums.Consents;

public enum Consent
{
    SHARE_CONTACT_INFORMATION_PARENT = 15,
    SHARE_CONTACT_INFORMATION_CHILD = 29,
    OTHERS = 99999
}
