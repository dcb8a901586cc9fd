namespace TellaRa.Enums;

/// <summary>
/// What a recipient stands for: a profile (a person, or a shared inbox treated as one) or a
/// group.
/// </summary>
public enum RecipientType
{
    Profile,
    Group
}
