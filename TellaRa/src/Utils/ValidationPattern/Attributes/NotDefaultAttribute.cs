/*
 * Fails null and any value type equal to its default; any non-null reference value passes.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;

namespace TellaRa.Utils.ValidationPattern.Attributes;

public class NotDefaultAttribute : AulaValidationAttribute
{
    public override async Task<bool> IsValid(object value)
    {
        if (value == null)
            return false;

        var valType = value.GetType();
        if (valType.GetTypeInfo().IsValueType)
        {
            // Creates the value type's default for comparison, e.g. 0 for int, so 0 fails and 5
            // passes.
            var obj = Activator.CreateInstance(valType);
            return !Equals(value, obj);
        }

        return true;
    }
}
