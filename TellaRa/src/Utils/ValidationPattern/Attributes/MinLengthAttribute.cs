using System.Threading.Tasks;

namespace TellaRa.Utils.ValidationPattern.Attributes;

public class MinLengthAttribute : AulaValidationAttribute
{
    /// <summary>
    /// Null counts as length 0, so MinLength 1 rejects null and "" alike.
    /// </summary>
    public MinLengthAttribute(int minLength)
    {
        MinLength = minLength;
    }

    private int MinLength { get; }

    /// <summary>
    /// Check if value has above the minimum length
    /// </summary>
    /// <param name="value">object that will be checked</param>
    /// <returns>true if value has above the minimum length, false if not</returns>
    public override async Task<bool> IsValid(object value)
    {
        // Whitespace counts toward length; "  " passes MinLength 2.
        return (value?.ToString() ?? "").Length >= MinLength;
    }
}
