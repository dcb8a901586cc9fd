/*
 * Wraps a single URL for a message file.
 */
using Newtonsoft.Json;

namespace TellaRa.Models.Messages
{
    public class MessageFileUrl
    {
        public string Url { get; set; }
    }
}
