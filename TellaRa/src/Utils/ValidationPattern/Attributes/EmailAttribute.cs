/*
 * Validates a string property as an email address through EntryManager.IsValidEmail.
 */
using TellaRa.Utils.ValidationPattern.Helpers;

namespace TellaRa.Utils.ValidationPattern.Attributes;

public class EmailAttribute : AulaValidationAttribute
{
    public override async Task<bool> IsValid(object value)
    {
        return EntryManager.IsValidEmail((string)value);
    }
}
