/*
 * Wraps a list of DeviceModel entries in one object.
 */
using System.Collections.Generic;

namespace TellaRa.Models.RemoteNotifications
{
    public class DevicesModel
    {
        public List<DeviceModel> DeviceList { get; set; }
    }
}
