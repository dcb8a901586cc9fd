/*
 * Database row for a draft of a new message thread. Its structured content is kept as a JSON
 * string in the encrypted Content column. ContentModel is an unmapped view over that column that
 * deserializes on every read and serializes on every write. Both directions use full type-name
 * handling, so derived types inside the content come back as their own types.
 */
using TellaRa.Enums;
using TellaRa.SQLiteData.Encryption;
using TellaRa.SQLiteData.Models;
using TellaRa.SQLiteData.Models.MessageDrafts;
using TellaRa.Utils;

using SQLite;

using System;

namespace TellaRa.SQLiteData
{
#nullable enable
    public class MessageThreadDraft : IDbEntity<int>
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; } = 0;

        [Encrypt]
        public string? Content { get; set; }

        [Ignore]
        public MessageThreadDraftContent? ContentModel
        {
            get
            {
                try 
                { 
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<MessageThreadDraftContent>(
                        Content, 
                        new Newtonsoft.Json.JsonSerializerSettings() { TypeNameHandling = Newtonsoft.Json.TypeNameHandling.All });
                }
                catch (Exception ex)
                {
                    // Any parse failure is logged and turned into null, so callers must handle a
                    // null model; Content itself is left unchanged.
                    LogUtils.LogExceptionForReport(ex, $"MessageThreadDraft.ContentModel.get: Failed to parse string into MessageFormViewModel for message thread draft. Draft is deleted.");
                    return null;
                }
            }
            set
            {
                Content = Newtonsoft.Json.JsonConvert.SerializeObject(
                    value, 
                    new Newtonsoft.Json.JsonSerializerSettings() { TypeNameHandling = Newtonsoft.Json.TypeNameHandling.All });
            }
        }

        public string TimeStamp { get; set; }

        [Ignore]
        public bool SelectedInMultiEditMode { get; set; }
    }
}
