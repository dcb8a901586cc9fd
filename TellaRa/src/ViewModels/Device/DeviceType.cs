/*
 * Names two device kinds: phone and tablet.
 */
namespace TellaRa.ViewModels.Device;

public enum DeviceType
{
    Phone,
    Tablet
}
