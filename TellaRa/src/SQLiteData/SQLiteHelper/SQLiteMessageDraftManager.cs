/*
 * Stores reply drafts as MessageDraft rows, each looked up by its thread ID. Every insert, update
 * and delete is followed by a thread-change message through SubscriptionMessagingCenter. The
 * message carries the draft's ThreadId and BundleId, so listeners learn that the thread's draft
 * changed. Reads return only drafts for which EncrpytionHelpers.Decrypt reports true.
 */
using SQLite;
using TellaRa.Models.MessageThreads.Argument;
using TellaRa.SQLiteData.Encryption;
using TellaRa.SQLiteData.Interfaces;
using TellaRa.SQLiteData.Managers;
using TellaRa.Utils.MessagingCenter;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.SQLiteData.SQLiteHelper
{
    public class SQLiteMessageDraftManager : SqliteManager<MessageDraft, int>, ISQLiteMessageDraftManager
    {
        public SQLiteMessageDraftManager()
        {
            // Creates the MessageDraft table when the manager is constructed, so later queries
            // have a table to read from.
            Connection.CreateTable<MessageDraft>();
        }

        /// <summary>
        /// Rows that Decrypt reports false for are left out of the result but stay in the table.
        /// </summary>
        public List<MessageDraft> GetMessageDrafts()
        {
            var messageDrafts = GetTable().ToList();

            var encryptedMessageDrafts = new List<MessageDraft>();
            foreach (var messageDraft in messageDrafts)
            {
                if (EncrpytionHelpers.Decrypt(messageDraft))
                {
                    encryptedMessageDrafts.Add(messageDraft);
                }
            }

            return encryptedMessageDrafts;
        }

        public void InsertMessageDraft(MessageDraft draft)
        {
            Insert(draft);
            // The message is sent only after the write has been made.
            SubscriptionMessagingCenter.SendThreadChange(this, ThreadChangeMessagingCenterArguments.FromDraftUpdate(draft.ThreadId, draft.BundleId));
        }

        public void DeleteMessageDraft(MessageDraft draft)
        {
            Delete(draft);
            SubscriptionMessagingCenter.SendThreadChange(this, ThreadChangeMessagingCenterArguments.FromDraftUpdate(draft.ThreadId, draft.BundleId));
        }

        public void UpdateMessageDraft(MessageDraft draft)
        {
            Update(draft);
            SubscriptionMessagingCenter.SendThreadChange(this, ThreadChangeMessagingCenterArguments.FromDraftUpdate(draft.ThreadId, draft.BundleId));
        }

        /// <summary>
        /// Returns the first draft for the thread, or null when Decrypt reports false.
        /// </summary>
        public MessageDraft GetMessageDraft(long threadId)
        {
            var draft = GetTable().FirstOrDefault(draft => draft.ThreadId == threadId);
            if (!EncrpytionHelpers.Decrypt(draft))
            {
                return null;
            }

            return draft;
        }

    }
}
