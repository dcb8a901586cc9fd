/*
 * Kinds of commented item; Unknown, the last member at 3, is the converter's argument.
 */
using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums.Comments;

[JsonConverter(typeof(DefaultUnknownEnumConverter), CommentType.Unknown)]
public enum CommentType
{
    Comment,
    Media,
    Post,
    Unknown
}
