using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums.Messages;

/// <summary>
/// StartNewThread is passed to the converter as the default member.
/// </summary>
[JsonConverter(typeof(DefaultUnknownEnumConverter), MessageFormType.StartNewThread)]
public enum MessageFormType
{
    StartNewThread,
    ReplyInThread,
    Forward,
    StartNewThreadWithUser,
    ReplyInThreadFromAnswerOptionsButton,
    ForwardSingleMessage,
    ReplyAllInThread,
    /// <summary>
    /// An answer that rejects the request of the thread; its form is marked with the rejected status.
    /// </summary>
    Rejected
}
