/*
 * Exposes the application's name to shared code as a read-only value.
 */
namespace TellaRa.Services.CrossPlatform;
public interface IAppInfo
{
    string AppName { get; }
}
