/*
 * A registered device whose platform is inferred from its id prefix.
 */
using System;
using TellaRa.Enums;

namespace TellaRa.Models.RemoteNotifications
{
    public class SimpleDevice
    {
        public string DeviceId { get; set; }

        public Platform Platform 
        { 
            // The match is ordinal and case-sensitive: ids starting with Droid map to Android and
            // all others to iOS. A null DeviceId throws.
            get => DeviceId.StartsWith("Droid", StringComparison.Ordinal) 
                ? Platform.Android 
                : Platform.iOS; 
        }
    }
}
