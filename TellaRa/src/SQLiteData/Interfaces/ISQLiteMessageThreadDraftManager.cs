/*
 * Manages drafts of new message threads in SQLite. It reads them for migration or as new drafts,
 * inserts, updates and deletes them one at a time, and clears all of them.
 */
using TellaRa.SQLiteData.Managers;
using TellaRa.SQLiteData.Models;
using TellaRa.ViewModels.Message;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace TellaRa.SQLiteData.Interfaces;

public interface ISQLiteMessageThreadDraftManager
{
    List<MessageThreadDraft> GetAllDraftsForMigration();

    /// <summary>
    /// Gets the list of new message drafts (thread_id = 0)
    /// </summary>
    /// <returns>The new message drafts.</returns>
    List<MessageThreadDraft> GetNewMessageDrafts();

    /// <summary>
    /// Returns an int; the second delete overload takes an int draft id.
    /// </summary>
    int InsertNewMessageDraft(MessageThreadDraft draft);

    void DeleteNewMessageDraft(MessageThreadDraft draft);

    void DeleteNewMessageDraft(int draftId);

    void UpdateNewMessageDraft(MessageThreadDraft draft);

    void DeleteAll();
}
