/*
 * Runs a given action on the platform's main UI thread.
 */
using System;

namespace TellaRa.Services.CrossPlatform
{
    public interface ICrossPlatformUIThreadService
    {
        void ExecuteOnMainThread(Action action);
    }
}
