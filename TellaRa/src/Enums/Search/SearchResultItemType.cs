/*
 * Kinds of search results, numbered None 0 through Media 15. None is both the default value and
 * the converter argument, and Profile, Child, Employee and Guardian are separate members.
 */
using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums.Search;

[JsonConverter(typeof(DefaultUnknownEnumConverter), SearchResultItemType.None)]
public enum SearchResultItemType
{
    None,
    Group,
    Profile,
    Child,
    Employee,
    Guardian,
    InternalSecureFile,
    ExternalSecureFile,
    CommonFile,
    Event,
    Post,
    CommonInbox,
    Message,
    Thread,
    ThreadMessage,
    Media
}
