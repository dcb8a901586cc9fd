/*
 * Lists JSON value kinds: string, number, object, array and boolean.
 */
namespace TellaRa.OAuth;

public enum JsonType
{
    String,
    Number,
    Object,
    Array,
    Boolean
}
