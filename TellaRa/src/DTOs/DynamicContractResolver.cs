using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TellaRa.DTOs
{
    /// <summary>
    /// Serializes an object without the properties named when it is made, e.g. the fields a log
    /// entry already sends on their own.
    /// </summary>
    public class DynamicContractResolver : DefaultContractResolver
    {
        private readonly HashSet<string> _excludedProperties;

        public DynamicContractResolver(IEnumerable<string> excludedProperties)
        {
            _excludedProperties = new HashSet<string>(excludedProperties ?? Enumerable.Empty<string>());
        }

        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            return base.CreateProperties(type, memberSerialization)
                .Where(p => !_excludedProperties.Contains(p.UnderlyingName))
                .ToList();
        }
    }
}
