/*
 * Exposes a nullable integer Image property for implementers to read and write.
 */
namespace TellaRa.Droid.ViewModels
{
    public interface IAndroidSelection
    {
        int? Image { get; set; }
    }
}
