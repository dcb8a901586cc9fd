namespace TellaRa.Utils.ValidationPattern.Attributes;

/// <summary>
/// Define this attribute to inner validation on any property that you want to aggregate validation of inner model (object or enumerable object that is not primitive type) that might contain another viewmodel as property
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class AulaInnerValidationAttribute : Attribute
{
    /// <summary>
    /// Passed as showInErrorPopup to the nested Validate calls for this property.
    /// </summary>
    public bool ShowErrorMessagesInPopup { get; set; } = true;
}
