/*
 * Stores drafts of new message threads as MessageThreadDraft rows with an int key. Reads pass each
 * row through EncrpytionHelpers.Decrypt. The display list is ordered newest first and prunes
 * drafts that have no content. The migration list returns every row that decrypts, untouched and
 * unordered. The insert, update and delete methods pass straight to the base manager.
 */
using SQLite;
using TellaRa.SQLiteData.Encryption;
using TellaRa.SQLiteData.Interfaces;
using TellaRa.SQLiteData.Managers;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.SQLiteData.SQLiteHelper
{
    public class SQLiteMessageThreadDraftManager : SqliteManager<MessageThreadDraft, int>, ISQLiteMessageThreadDraftManager
    {
        public List<MessageThreadDraft> GetNewMessageDrafts()
        {
            // Ordered by TimeStamp descending, so the newest draft comes first.
            var messageDrafts = GetTable().OrderByDescending(x => x.TimeStamp).ToList();

            var encryptedMessageDrafts = new List<MessageThreadDraft>();
            foreach (var messageDraft in messageDrafts)
            {
                if (EncrpytionHelpers.Decrypt(messageDraft))
                {
                    // A draft that decrypts but has no ContentModel is deleted from the table
                    // during this read and left out of the result.
                    if (messageDraft.ContentModel == null)
                    {
                        DeleteNewMessageDraft(messageDraft);
                    }
                    else
                    {
                        encryptedMessageDrafts.Add(messageDraft);
                    }
                }
            }

            return encryptedMessageDrafts;
        }

        public List<MessageThreadDraft> GetAllDraftsForMigration()
        {
            // Unlike GetNewMessageDrafts, this applies no ordering and deletes nothing.
            var messageDrafts = GetTable().ToList();

            var encryptedMessageDrafts = new List<MessageThreadDraft>();
            foreach (var messageDraft in messageDrafts)
            {
                if (EncrpytionHelpers.Decrypt(messageDraft))
                {
                    encryptedMessageDrafts.Add(messageDraft);
                }
            }

            return encryptedMessageDrafts;
        }

        public int InsertNewMessageDraft(MessageThreadDraft draft)
        {
            // Returns whatever the base Insert returns.
            return Insert(draft);
        }

        public void DeleteNewMessageDraft(MessageThreadDraft draft)
        {
            Delete(draft);
        }

        public void DeleteNewMessageDraft(int draftId)
        {
            Delete(draftId);
        }

        public void UpdateNewMessageDraft(MessageThreadDraft draft)
        {
            Update(draft);
        }

        public MessageThreadDraft GetById(int draftId)
        {
            var message = GetTable().FirstOrDefault(x => x.ID == draftId);
            if (message == null)
            {
                return null;
            }
            // Unlike the list reads, this returns the row whatever Decrypt reports; only a missing
            // row gives null.
            EncrpytionHelpers.Decrypt(message);
            return message;
        }
    }
}
