namespace TellaRa.Enums.Gallery;

/// <summary>
/// The members take the implicit values 0 to 4.
/// </summary>
[Flags]
public enum MediaCellType
{
    TagCell,
    TaggedCell,
    NonTagCell,
    EmptyCell,
    /// <summary>
    /// A chosen media being edited one by one: it can be removed and rotated.
    /// </summary>
    EditCell
}
