/*
 * Passes a value when its string form matches RegexPattern; a null value returns ValidWhenNull
 * instead.
 */
using System.Text.RegularExpressions;

namespace TellaRa.Utils.ValidationPattern.Attributes;

public class RegexAttribute : AulaValidationAttribute
{
    public string RegexPattern { get; set; }
    public bool ValidWhenNull { get; set; } = false;

    public override async Task<bool> IsValid(object value)
    {
        string stringValue = value?.ToString();

        if (stringValue is null)
            return ValidWhenNull;

        // An unanchored pattern matches any substring, so pattern "\d" accepts "a1".
        return Regex.IsMatch(stringValue, RegexPattern);
    }
}
