/*
 * Reads and resets device logs per log level, and sets, reads or clears the device id.
 */
using TellaRa.Enums;
using TellaRa.SQLiteData.Managers;
using System.Threading.Tasks;

namespace TellaRa.SQLiteData.Interfaces;

public interface ISQliteDeviceSettingsManager
{
    string GetDeviceLog(LogLevel logLevel);
    void SetDeviceId(string deviceId);
    string GetDeviceId();
    Task ResetDeviceLog(LogLevel logLevel);
    void DeleteAll();
}
