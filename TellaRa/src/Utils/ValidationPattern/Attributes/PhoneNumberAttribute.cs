/*
 * Validates a string property as a phone number through EntryManager.IsValidPhoneNumber.
 */
using TellaRa.Utils.ValidationPattern.Helpers;

namespace TellaRa.Utils.ValidationPattern.Attributes;

public class PhoneNumberAttribute : AulaValidationAttribute
{
    public override async Task<bool> IsValid(object value)
    {
        return EntryManager.IsValidPhoneNumber((string)value);
    }
}
