/*
 * Multiplies an ImageSizeEnum's numeric value by 100 to get pixels; Original gives null.
 */
namespace TellaRa.Enums.Gallery
{
    public static class ImageSizeEnumHelper
    {
        public static int? GetPixels(this ImageSizeEnum size)
        {
            if (size == ImageSizeEnum.Original)
            {
                return null;
            }

            return (int)size * 100;
        }
    }
}
