/*
 * Image orientation codes stored as ushort values from 1 to 8.
 */
namespace TellaRa.Plugins.ImageProcessingManager;

public enum Orientation : ushort
{
    Normal = 1,
    MirroredVertically = 2,
    Rotated180 = 3,
    MirroredHorizontally = 4,
    RotatedLeftAndMirroredVertically = 5,
    RotatedRight = 6,
    /// <summary>
    /// Declared out of numeric order: RotatedLeft is 8 and appears before the member with value 7.
    /// </summary>
    RotatedLeft = 8,
    RotatedRightAndMirroredVertically = 7
}
