/*
 * Folder kinds for message threads, read through the unknown-tolerant JSON converter.
 */
namespace TellaRa.Models.MessageThreads.Folders;

using Newtonsoft.Json;
using TellaRa.Enums;
using TellaRa.JsonConverters;

[JsonConverter(typeof(DefaultUnknownEnumConverter))]
public enum FolderType
{
    Normal = 0,
    Deleted = 1,
    ButtonCell = 2,
    /// <summary>
    /// CustomFolder and AddNewSubFolder share the value 2 with ButtonCell, so the three cannot be
    /// told apart at runtime.
    /// </summary>
    CustomFolder = ButtonCell,
    AddNewSubFolder = ButtonCell
}
