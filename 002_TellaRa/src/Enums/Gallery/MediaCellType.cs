namespace TellaRa.Enums.Gallery;

/// <summary>
/// The members take the implicit values 0 to 3.
/// </summary>
[Flags]
public enum MediaCellType
{
    TagCell,
    TaggedCell,
    NonTagCell,
    EmptyCell
}
