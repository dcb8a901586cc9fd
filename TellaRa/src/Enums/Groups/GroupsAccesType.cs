/*
 * Group access modes; Other is 0 and the converter's argument, followed by Closed 1, Open 2 and
 * Application 3.
 */
using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums.Groups;

[JsonConverter(typeof(DefaultUnknownEnumConverter), GroupsAccesType.Other)]
public enum GroupsAccesType
{
    Other = 0,
    Closed,
    Open,
    Application
}
