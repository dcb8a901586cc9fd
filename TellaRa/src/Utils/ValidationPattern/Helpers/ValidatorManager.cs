using System.Collections;
using System.Linq.Expressions;
using System.Reflection;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.Utils.ValidationPattern.Attributes;
using TellaRa.Utils.ValidationPattern.Models;
using CommonServiceLocator;
using I18NPortable;

namespace TellaRa.Utils.ValidationPattern.Helpers;

public static class ValidatorManager
{
    /// <summary>
    /// Validates an object against attributes
    /// </summary>
    /// <param name="model">object to validate</param>
    /// <param name="showInErrorPopup">if validation contains error, to show error in popup error or not. Default is true.</param>
    /// <param name="markValidation">Will technically call viewmodel `markValidation(true/false)` with the returned value after it is null. Default is true. </param>
    /// <param name="validateOnProperties">If this parameter had value, validation will only happen on matching property names (case sensitive). Default is not set or empty array for all property</param>
    /// <returns>ValidationResult object that contains validation result from attribute or viewmodel convention</returns>
    public static async Task<ValidationResult> Validate(object model, bool showInErrorPopup = true,
        bool markValidation = true, string[] validateOnProperties = null)
    {
        // A null filter is treated as empty, so every runtime property is checked.
        validateOnProperties ??= Array.Empty<string>();
        // GetRuntimeProperties includes non-public and inherited properties, so attributes on any
        // of them are honoured.
        var properties = model.GetType().GetRuntimeProperties().ToList();
        // Dependencies are looked up among all of the model's properties, not only the filtered ones.
        var allProperties = properties;

        if (validateOnProperties.Length != 0)
            properties = properties.Where(p => validateOnProperties.Contains(p.Name)).ToList();

        var results = new List<ValidationPropertyResult>();

        foreach (var property in properties)
        {
            // Heavy attributes are skipped here; ValidateHeavyProcess runs only those.
            var validationPatternAttributes = property.GetCustomAttributes(typeof(AulaValidationAttribute), true)
                .Cast<AulaValidationAttribute>()
                .Where(x => !x.HeavyValidationAttribute).ToList();

            if (validationPatternAttributes.Any() && validationPatternAttributes.Any())
            {
                var value = property.GetValue(model);

                var errorMessages = new List<ValidationMessageResult>();

                foreach (var attribute in validationPatternAttributes)
                {
                    var dependOnProperties = attribute.DependOnProperties;

                    // An attribute with dependencies runs only when at least one named bool
                    // property on the model is true.
                    if (dependOnProperties is null or { Length: 0 } || HasRequiredProperties(dependOnProperties, allProperties, model))
                        if (!await attribute.IsValid(value))
                        {
                            // Every failing attribute adds a message; Priority is stored with it,
                            // not used to stop later attributes here.
                            var errorMessage = attribute.GetErrorMessage(model, property);
                            errorMessages.Add(new ValidationMessageResult(attribute.Priority, errorMessage));
                        }
                }

                // Properties with no failures add no entry, so an empty Results list means the
                // model passed.
                if (errorMessages.Any())
                    results.Add(new ValidationPropertyResult(property.Name, errorMessages)
                    {
                        ShowInPopupError = showInErrorPopup
                    });
            }
        }

        var valResult = new ValidationResult(results);
        // The manager is told of this level's result before nested results are appended, so inner
        // failures never reach it through this call.
        if (model is IViewModelValidation vmVal)
        {
            vmVal.ControlValidationManager?.SendValidationResult(valResult, vmVal, markValidation);
        }

        // Validation in Properties with AulaInnerValidationAttribute aka Nested Validation
        foreach (var property in properties)
        {
            var innerValAttribute = property.GetCustomAttributes(typeof(AulaInnerValidationAttribute), true)
                .Cast<AulaInnerValidationAttribute>().FirstOrDefault();

            if (innerValAttribute != null)
            {
                var obj = property.GetValue(model);
                if (obj is null)
                    continue;

                // A string property is also IEnumerable, so marking one with the inner attribute
                // validates each char as its own model.
                if (obj is IEnumerable enumerable)
                {
                    foreach (var innerObject in enumerable)
                    {
                        // Nested calls use the default markValidation of true and the inner
                        // attribute's popup flag, not this call's arguments.
                        var innerValidationResult = await Validate(innerObject, innerValAttribute.ShowErrorMessagesInPopup);
                        valResult.Results.AddRange(innerValidationResult.Results);
                    }
                }
                else
                {
                    var innerValidationResult = await Validate(obj, innerValAttribute.ShowErrorMessagesInPopup);
                    valResult.Results.AddRange(innerValidationResult.Results);
                }
            }
        }

        return valResult;
    }

    /// <summary>
    /// Validates property with heavy validation like, async call to API or heavy process. This function only validates property with `HeavyValidationAttribute` to true
    /// </summary>
    /// <param name="model">object to validate</param>
    /// <param name="validateOnProperties">If this parameter had value, validation will only happen on matching property names (case sensitive). Default is not set or empty array for all property</param>
    /// <param name="markValidation">Will technically call viewmodel `markValidation(true/false)` with the returned value after it is null. Default is true. </param>
    /// <returns>ValidationResult object that contains validation result from attribute or viewmodel convention</returns>
    public static async Task<ValidationResult> ValidateHeavyProcess(object model, string[] validateOnProperties = null, bool markValidation = true)
    {
        // Same filter rule as Validate: null or empty means all properties.
        validateOnProperties = validateOnProperties ?? Array.Empty<string>();
        var properties = model.GetType().GetRuntimeProperties().ToList();
        var allProperties = properties;

        if (validateOnProperties.Any())
        {
            properties = properties.Where(p => validateOnProperties.Contains(p.Name)).ToList();
        }

        var results = new List<ValidationPropertyResult>();

        foreach (var property in properties)
        {
            var validationPatternAttributes = property
                .GetCustomAttributes(typeof(AulaValidationAttribute), true)
                .Cast<AulaValidationAttribute>()
                .Where(x => x.HeavyValidationAttribute).ToList();

            // Only attributes flagged heavy are run; models with none return an empty result.
            if (validationPatternAttributes.Any())
            {
                var value = property.GetValue(model);

                var errorMessages = new List<ValidationMessageResult>();

                foreach (var attribute in validationPatternAttributes)
                {
                    var dependOnProperties = attribute.DependOnProperties;

                    if (dependOnProperties == null || dependOnProperties.Length == 0 || HasRequiredProperties(dependOnProperties, allProperties, model))
                        if (!await attribute.IsValid(value))
                        {
                            var errorMessage = attribute.GetErrorMessage(model, property);
                            errorMessages.Add(new ValidationMessageResult(attribute.Priority, errorMessage));
                        }
                }

                if (errorMessages.Any())
                    results.Add(new ValidationPropertyResult(property.Name, errorMessages) { ShowInPopupError = true });
            }
        }

        var valResult = new ValidationResult(results);
        if (model is IViewModelValidation vmVal)
        {
            vmVal.ControlValidationManager?.SendValidationResult(valResult, vmVal, markValidation);
        }

        return valResult;
    }

    /// <summary>
    /// Shows error popup if there are validation result that says that error should popup to notify user. If not, does not do anything
    /// </summary>
    /// <param name="validationResult">Validation result to use for construct error popup</param>
    /// <returns>true if no result says that popup should show, otherwise the result of the popup</returns>
    public static async Task<bool> ShowValidationErrorPopup(ValidationResult validationResult)
    {
        // Nothing is shown, and true returned, unless some result asks for the popup.
        if (!validationResult.Results.Where(x => x.ShowInPopupError).ToList().Any())
            return true;

        // show only first message
        var uniqueMessages = validationResult.FirstMessageInPopup;

        // The dialog has only an OK button, so its returned value is whatever the dialog service
        // reports for that single choice.
        return await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(
            "WARNING_MODAL".Translate(),
            uniqueMessages,
            "MESSAGE_BUTTON_OK".Translate().ToUpper(),
            null,
            false);
    }

    /// <summary>
    /// Each named property is cast to bool; a non-bool or null value throws InvalidCastException or
    /// NullReferenceException. Names with no matching property are ignored, and if none match the
    /// result is false.
    /// </summary>
    private static bool HasRequiredProperties<T>(string[] requiredPropertiesName, IEnumerable<PropertyInfo> properties,
        T model)
    {
        var propResult = properties.Where(property =>
                requiredPropertiesName.Any(propertyName => propertyName == property.Name))
            .Select(property => (bool)property.GetValue(model));

        return propResult.Any(value => value);
    }

    /// <summary>
    /// Accepts only a direct member access such as x =&gt; x.Name; a lambda converted to object
    /// wraps it in a conversion and is rejected.
    /// </summary>
    private static PropertyInfo GetPropertyInfo<TSource, TProperty>(
        Expression<Func<TSource, TProperty>> propertyLambda)
    {
        var member = propertyLambda.Body as MemberExpression;
        if (member == null)
            throw new ArgumentException(
                $"Expression '{propertyLambda}' refers to a method, not a property.");

        var propInfo = member.Member as PropertyInfo;
        if (propInfo == null)
            throw new ArgumentException(
                $"Expression '{propertyLambda}' refers to a field, not a property.");

        return propInfo;
    }
}
