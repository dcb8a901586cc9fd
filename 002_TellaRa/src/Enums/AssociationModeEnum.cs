namespace TellaRa.Enums;

public enum AssociationModeEnum
{
    /// <summary>
    /// None is first and therefore the default value, meaning no association step.
    /// </summary>
    None,
    Select,
    Confirm,
    FilterHeader,
    Add
}
