/*
 * A SQLite manager for message drafts keyed by int. It lists, inserts, updates and deletes drafts
 * and looks one up by thread id.
 */
using TellaRa.SQLiteData.Managers;
using TellaRa.ViewModels.Message;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace TellaRa.SQLiteData.Interfaces;


public interface ISQLiteMessageDraftManager : ISqliteManager<MessageDraft, int>
{

    List<MessageDraft> GetMessageDrafts();

    void InsertMessageDraft(MessageDraft draft);

    void DeleteMessageDraft(MessageDraft draft);

    void UpdateMessageDraft(MessageDraft draft);

    /// <summary>
    /// The lookup takes a long thread id, while the manager's key type is int.
    /// </summary>
    MessageDraft GetMessageDraft(long threadId);
}
