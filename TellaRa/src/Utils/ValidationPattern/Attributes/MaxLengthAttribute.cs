using System.Threading.Tasks;

namespace TellaRa.Utils.ValidationPattern.Attributes;

public class MaxLengthAttribute : AulaValidationAttribute
{
    /// <summary>
    /// Length is of ToString, so for a number 12345 with MaxLength 4 the value fails.
    /// </summary>
    public MaxLengthAttribute(int maxLength)
    {
        MaxLength = maxLength;
    }

    /// <summary>
    /// Used variable name MaxLength to read the variable as object
    /// </summary>
    protected int MaxLength { get; }

    /// <summary>
    /// Check if value is below MaxLength attribute
    /// </summary>
    /// <param name="value">object that will be checked</param>
    /// <returns>true if value is below MaxLength attribute, false if not</returns>
    public override async Task<bool> IsValid(object value)
    {
        // Null counts as length 0 and so always passes.
        return (value?.ToString() ?? "").Length <= MaxLength;
    }
}
