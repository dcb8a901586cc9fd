namespace TellaRa.Models.Common.Api.Files.Enums;

using System;
using System.Runtime.Serialization;
using TellaRa.Enums;
using Newtonsoft.Json;
using TellaRa.JsonConverters;

/// <summary>
/// Unknown values from JSON map to Unknown; flags combine by bit.
/// </summary>
[Flags, JsonConverter(typeof(DefaultUnknownEnumConverter), (int) MediaTypeEnum.Unknown)]
public enum MediaTypeEnum
{
    Unknown  = 0,
    [EnumMember(Value = "image")] Image = 1 << 0, // 1
    [EnumMember(Value = "video")] Video = 1 << 1, // 2
    [EnumMember(Value = "sound")] Sound = 1 << 2, // 4
    /// <summary>
    /// Combined masks: Video | Sound is 2 | 4 = 6, and adding Image gives 7.
    /// </summary>
    MediaWithDuration = Video | Sound, // 6
    Media = MediaWithDuration | Image, // 7
    /// <summary>
    /// Media shown inside a message: it keeps its thumbnail after loading.
    /// </summary>
    Message = 1 << 3 // 8
}
