/*
 * Checks the JSON enum converter's fallbacks and how SimpleService turns an object into a query
 * string.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using TellaRa.Enums;
using TellaRa.JsonConverters;
using TellaRa.Services.WebUtils;

namespace TellaRa.Tests.Plumbing;

public class JsonAndQueryTests
{
    /// <summary>
    /// This enum has neither a declared default nor an Unknown member, so it exercises the last
    /// fallback.
    /// </summary>
    [JsonConverter(typeof(DefaultUnknownEnumConverter))]
    public enum NoDefaultGiven { First, Second }

    private class Holder<T> { public T Value { get; set; } }

    /// <summary>
    /// Wraps the value as a property so the enum converter runs on it as it would inside a model.
    /// </summary>
    private static T Read<T>(string json) => JsonConvert.DeserializeObject<Holder<T>>("{\"Value\":" + json + "}").Value;

    [Fact]
    public void UnknownEnumValueFallsBackToTheGivenDefaultElseUnknownElseZero()
    {
        Assert.Equal(InstitutionRole.PreschoolTeacher, Read<InstitutionRole>("\"preschool-teacher\""));
        // Name matching ignores case.
        Assert.Equal(InstitutionRole.Teacher, Read<InstitutionRole>("\"TEACHER\""));
        Assert.Equal(InstitutionRole.Unknown, Read<InstitutionRole>("\"astronaut\""));
        Assert.Equal(NoDefaultGiven.Second, Read<NoDefaultGiven>("1"));
        // With no default and no Unknown member, an unknown name gives the zero value First.
        Assert.Equal(NoDefaultGiven.First, Read<NoDefaultGiven>("\"third\""));
        Assert.Null(Read<InstitutionRole?>("null"));
    }

    private enum Kind { SomeKind }

    [Fact]
    public void QueryNamesAreCamelCasedListsBracketedNullsLeftOutAndValuesEscaped()
    {
        var query = SimpleService.ConvertObjectToQueryUrl(new
        {
            ChildIds = new[] { 1, 2 },
            Text = "a b&c",
            Missing = (string)null,
            Role = PortalRole.Employee,
            Filter = new { Kind = Kind.SomeKind, Flag = true }
        });

        // Names are camel-cased, each array item is bracketed, the null is left out, the space and
        // ampersand are escaped, and a nested object becomes filter[key].
        Assert.Equal("childIds[]=1&childIds[]=2&text=a%20b%26c&role=employee&filter[kind]=someKind&filter[flag]=true", query);
        // With both flags false, names keep their case and lists repeat the name without brackets.
        Assert.Equal("ChildIds=1&ChildIds=2", SimpleService.ConvertObjectToQueryUrl(new { ChildIds = new[] { 1, 2 } }, false, false));
        Assert.Equal(string.Empty, SimpleService.ConvertObjectToQueryUrl(null));
    }
}
