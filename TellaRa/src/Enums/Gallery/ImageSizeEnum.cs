/*
 * Image sizes with gapped numbers: Original 0, Max200 2, Max400 4.
 */
namespace TellaRa.Enums.Gallery;

public enum ImageSizeEnum
{
    Original = 0,
    Max200 = 2,
    Max400 = 4
}
