/*
 * Converts a draft stored in the older API format into the current model. The stored JSON is
 * deserialized with its embedded type names remapped from old view-model types to draft types, and
 * the reply target is then read from the raw JSON. Any failure is logged and yields null, and only
 * the timestamp and content model are carried into the new draft.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using TellaRa.Enums;
using TellaRa.Utils;
using TellaRa.SQLiteData;
using TellaRa.SQLiteData.Models.MessageDrafts;
using TellaRa.SQLiteData.Models.MessageDrafts.MessageDraftRecipientModels;
using Newtonsoft.Json.Linq;

namespace TellaRa.ServiceManagers.Migrations
{
    public static class FromApi6To7Helper
    {
        public static MessageThreadDraft ParseMessageThreadDraftFromApi6to7(MessageThreadDraft oldDraft)
        {
            try
            {
                var newModel = new MessageThreadDraft { TimeStamp = oldDraft.TimeStamp };
                var jsonDraft = oldDraft.Content;

                // TypeNameHandling.All makes the serializer read the $type entries, and the binder
                // below decides which type each one becomes.
                var draftContentModel = JsonConvert.DeserializeObject<MessageThreadDraftContent>(
                    jsonDraft,
                    new JsonSerializerSettings
                    {
                        TypeNameHandling = TypeNameHandling.All,
                        SerializationBinder = new Api6to7DraftJsonBinder()
                    });

                // The reply fields are filled from the raw JSON rather than through the binder.
                MapReplyToMessageModel(jsonDraft, draftContentModel);

                newModel.ContentModel = draftContentModel;

                return newModel;
            }
            catch (Exception ex)
            {
                LogUtils.LogExceptionForReport(ex, "FromApi6To7Helper.ParseMessageThreadDraftFromApi6to7: Failed to parse message. It will be deleted.", LogLevel.Info);
                return null;
            }
        }

        public static void MapReplyToMessageModel(string json, MessageThreadDraftContent result)
        {
            var jObj = JObject.Parse(json);

            var messageReplyIdToken = jObj.SelectToken("MessageToReply.Id");
            var messageReplyId = messageReplyIdToken?.Value<string>();

            var messageReplyText = jObj.SelectToken("MessageToReply.Text")?.Value<string>();

            // Both values are required: an empty Id or a missing Text leaves the result untouched,
            // while an empty Text string is still copied.
            if (!string.IsNullOrEmpty(messageReplyId) && messageReplyText != null)
            {
                result.MessageToReplyId = messageReplyId;
                result.MessageToReplyMessage = messageReplyText;
            }
        }

        /// <summary>
        /// Maps type names found in old drafts to draft model types, and names it does not map fall
        /// through to Type.GetType.
        /// </summary>
        private class Api6to7DraftJsonBinder : Newtonsoft.Json.Serialization.ISerializationBinder
        {
            public void BindToName(Type serializedType, out string assemblyName, out string typeName)
            {
                assemblyName = null;
                // When writing, only the short type name is emitted, without an assembly.
                typeName = serializedType.Name;
            }

            public Type BindToType(string assemblyName, string typeName)
            {
                switch (typeName)
                {
                    case "TellaRa.ViewModels.Message.MessageFormViewModel": return typeof(MessageThreadDraftContent);

                    case "TellaRa.ViewModels.ProfileRecipientViewModel": return typeof(DraftProfileRecipient);
                    case "TellaRa.CustomViews.AutoCompleteControl.SearchRecipients.RecipientRoleGroupingViewModel": return typeof(DraftGroupWithPortalRoleRecipient);
                    case "TellaRa.ViewModels.GroupRecipientViewModel": return typeof(DraftGroupRecipient);
                    case "TellaRa.ViewModels.CommonInboxRecipeintViewModel": return typeof(DraftCommonInboxRecipient);
                    case "TellaRa.ViewModels.InstitutionViewModel": return typeof(DraftInstitution);

                    default:
                    {
                        // List type names embed their element type, so lists are recognized by
                        // substrings. Recipient-cell lists become List<IDraftRecipient>, and the
                        // check below turns profile-recipient lists into
                        // List<DraftProfileRecipient>.
                        if (typeName.Contains("System.Collections.Generic.List") && typeName.Contains("ISearchRecipientCellData"))
                            return typeof(List<IDraftRecipient>);
                        break;
                    }
                }

                if (typeName.Contains("System.Collections.Generic.List") && typeName.Contains("ProfileRecipientViewModel"))
                    return typeof(List<DraftProfileRecipient>);

                return Type.GetType(typeName);
            }
        }
    }
}
