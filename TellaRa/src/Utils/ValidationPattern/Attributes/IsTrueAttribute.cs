using System;
using System.Threading.Tasks;

namespace TellaRa.Utils.ValidationPattern.Attributes;

/// <summary>
/// Use this attribute to make validation true when property value is boolean where true is valid value
/// </summary>
public class IsTrueAttribute : AulaValidationAttribute
{
    public override async Task<bool> IsValid(object value)
    {
        // A Task<bool> property is awaited so its async result decides validity.
        if (value is Task<bool> func)
            return await func;

        // Null or non-bool values throw here rather than failing validation.
        return (bool)value;
    }
}
