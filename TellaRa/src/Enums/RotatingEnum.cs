namespace TellaRa.Enums
{
    /// <summary>
    /// Clockwise rotation of an image in degrees; DontRotate and Rotating0 are the same value.
    /// </summary>
    public enum RotatingEnum
    {
        DontRotate = 0,
        Rotating0 = 0,
        Rotating90 = 90,
        Rotating180 = 180,
        Rotating270 = 270
    }
}
