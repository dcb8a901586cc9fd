/*
 * Tracks an image's rotation in quarter turns, treating RotatingEnum values as degrees.
 */
using TellaRa.Enums;

namespace TellaRa.ViewModels.Files;

public class ImageRotationModel
{
    public RotatingEnum Rotation;

    public ImageRotationModel()
    {
        Rotation = RotatingEnum.Rotating0;
    }

    public void RotateLeft()
    {
        // Adding 270 and taking the remainder of 360 turns left by 90 degrees without going
        // negative. For example, 0 becomes 270, and 90 becomes 0.
        Rotation = (RotatingEnum)(((int)Rotation + 270) % 360);
    }

    public void RotateRight()
    {
        Rotation = (RotatingEnum)(((int)Rotation + 90) % 360);
    }
}
