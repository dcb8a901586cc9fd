using System.Threading.Tasks;
using TellaRa.Utils.ValidationPattern.Processor;

namespace TellaRa.Utils.ValidationPattern.Attributes;

public class RangeAttribute : AulaValidationAttribute
{
    public RangeAttribute(object minValue, object maxValue)
    {
        MinValue = minValue;
        MaxValue = maxValue;
    }

    /// <summary>
    /// Used variable name MaxValue to read the variable as object
    /// </summary>
    protected object MaxValue { get; set; }

    /// <summary>
    /// Used variable name MinValue to read the variable as object
    /// </summary>
    protected object MinValue { get; set; }

    public override async Task<bool> IsValid(object value)
    {
        // Value and bounds are passed as untyped objects; how they compare is left to
        // RangeValidationProcessor.
        var process = new RangeValidationProcessor(value, MinValue, MaxValue);
        return process.IsValid();
    }
}
