/*
 * Export job states Created 0 to Completed 3, plus Unknown at 999, which is the converter
 * argument; the default value is Created.
 */
using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums.Document;

[JsonConverter(typeof(DefaultUnknownEnumConverter), SecureDocumentExportStatus.Unknown)]
public enum SecureDocumentExportStatus
{
    Created = 0,
    Processing = 1,
    Failed = 2,
    Completed = 3,
    Unknown = 999
}
