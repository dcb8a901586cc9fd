/*
 * Request body naming the device to unregister, serialized as deviceId.
 */
using Newtonsoft.Json;

namespace TellaRa.DTOs
{
    public class UnregisterDeviceDto
    {
        [JsonProperty("deviceId")]
        public string DeviceId { get; set; }
    }
}
