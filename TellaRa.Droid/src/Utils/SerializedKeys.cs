/*
 * Holds the GROUP key string, "SERIALIZED_GROUP", as a shared value.
 */
namespace TellaRa.Droid.Utils
{
    public static class SerializedKeys
    {
        public static string GROUP = "SERIALIZED_GROUP";


    }
}
