using System.Reflection;
using I18NPortable;

namespace TellaRa.Utils.ValidationPattern.Attributes;

/// <summary>
/// Subclasses only decide validity; ValidatorManager handles dependencies, messages and heavy
/// filtering.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public abstract class AulaValidationAttribute : Attribute
{
    /// <summary>
    /// Validate value
    /// </summary>
    /// <param name="value">to be validated</param>
    /// <returns>is value valid</returns>
    public abstract Task<bool> IsValid(object value);

    /// <summary>
    /// variable name of the property that depend on current property validation (Bool). If none of these properties has
    /// `true` the validation will be ignored to this property
    /// </summary>
    public string[] DependOnProperties { get; set; } = null;

    /// <summary>
    /// Marks the validation to heavy validation, that is have a lot of processing or heavy await call like REST API call
    /// </summary>
    public bool HeavyValidationAttribute { get; set; } = false;

    /// <summary>
    /// Error message Dictionary Key
    /// </summary>
    public string ErrorMessageKey { get; set; }

    /// <summary>
    /// name of the property that returns string that will be used as error message
    /// </summary>
    public string ErrorMessageGeneratorProperty { get; set; }

    /// <summary>
    /// ErrorMessageGeneratorProperty wins over ErrorMessageKey; a generator returning a non-string
    /// yields null.
    /// </summary>
    public string GetErrorMessage(object context, PropertyInfo property)
    {
        if (ErrorMessageGeneratorProperty != null)
        {
            var property2 = context.GetType().GetProperty(ErrorMessageGeneratorProperty);

            // Lookup is public-instance only and case sensitive, so a private generator property
            // falls into this branch.
            if (property2 == null) return "Something wrong when generate ErrorMessageGeneratorProerty";

            return property2.GetValue(context) as string;
        }

        // Without either setting a fixed untranslated text is returned.
        if (ErrorMessageKey == null) return "Missing Error Message";

        return ErrorMessageKey.Translate();
    }

    /// <summary>
    /// Priority has descending magnitude where 1 is higher priority and higher number is lower priority. You can use whatever number you want for descending magnitude of priority. The higher it's priority, the validation will be ignored if lower priority validation fails.
    /// Example:
    /// Required `Priority = 1` and Length `Priority = 2`. If match with `RequiredAttribute` validation is failed, the `LengthAttribute` will not be validated.
    ///
    /// The default Priority will set to `2` if it is not set.
    /// </summary>
    public int Priority { get; set; } = 2;
}
