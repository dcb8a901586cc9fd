/*
 * Light thread summary read with Newtonsoft.Json, holding the thread id, the subject, a
 * sensitivity flag and the first message.
 */
using TellaRa.Models.MessageThreads.Folders;
using TellaRa.Models.Messages;
using Newtonsoft.Json;

namespace TellaRa.Models.MessageThreads
{
    public class GetThreadInfoLightDto
    {
        /// <summary>
        /// The JSON key is "id", so a payload field named "ThreadId" would not bind here.
        /// </summary>
        [JsonProperty("id")]
        public int ThreadId { get; set; }

        public string Subject { get; set; }

        public bool IsSensitive { get; set; }

        public Message FirstMessage { get; set; }

    }
}
