/*
 * Declares start and stop calls for a progress bar.
 */
namespace TellaRa.Interfaces;

public interface IProgressBar
{
    void StartProgressBar();
    void StopProgressBar();
}
