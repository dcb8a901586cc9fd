namespace TellaRa.Enums;

public enum AssociationModeEnum
{
    /// <summary>
    /// None is first and therefore the default value, meaning no association step.
    /// </summary>
    None,
    Select,
    Confirm,
    /// <summary>
    /// A removal of associations is being saved; the list is kept as it is until it ends.
    /// </summary>
    PersistingChange
}
