using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TellaRa.JsonConverters
{
    /// <summary>
    /// Reads an enum from its name, EnumMember value or number like StringEnumConverter, but gives
    /// a default member instead of throwing when the server sends a value this client does not
    /// know. The default is the member passed to the attribute, else a member named "Unknown",
    /// else the member with value 0.
    /// </summary>
    public class DefaultUnknownEnumConverter : StringEnumConverter
    {
        private readonly object _defaultValue;

        public DefaultUnknownEnumConverter()
        {
        }

        /// <summary>
        /// Takes an enum member or its number, e.g. CommentType.Unknown or (int) ThreadType.Thread.
        /// </summary>
        public DefaultUnknownEnumConverter(object defaultValue)
        {
            _defaultValue = defaultValue;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            try
            {
                return base.ReadJson(reader, objectType, existingValue, serializer);
            }
            catch (JsonSerializationException)
            {
                Type enumType = Nullable.GetUnderlyingType(objectType) ?? objectType;
                return GetDefault(enumType);
            }
        }

        private object GetDefault(Type enumType)
        {
            if (_defaultValue != null)
            {
                return Enum.ToObject(enumType, Convert.ToInt64(_defaultValue));
            }

            if (enumType.GetField("Unknown", BindingFlags.Public | BindingFlags.Static) != null)
            {
                return Enum.Parse(enumType, "Unknown");
            }

            return Enum.ToObject(enumType, 0);
        }
    }
}
