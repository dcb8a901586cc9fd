/*
 * BaseSearchResultMessageItem holds the thread, folder, subscription, mailbox owner and draft
 * state shared by message search results, and it implements ISubscriptionContainDraft. The global
 * search item adds the single matched message.
 */
using System.Runtime.CompilerServices;
using TellaRa.Enums.Document;
using TellaRa.Models.Search.SearchResultItems.Messages;
using TellaRa.ViewModels.MessageThreads;
using Newtonsoft.Json;

namespace TellaRa.Models.Search.SearchResultItems.Messages;
public class BaseSearchResultMessageItem : SearchResultItem, ISubscriptionContainDraft
{
    public bool Marked { get; set; }
    public bool Muted { get; set; }
    public SearchResultMessageThreadItem Thread { get; set; }
    public System.Nullable<System.DateTime> LeaveTime { get; set; }
    public int SensitivityLevel { get; set; }
    public bool Read { get; set; }
    /// <summary>
    /// Json.NET leaves this flag out, so it exists only on the local object.
    /// </summary>
    [JsonIgnore]
    public bool SelectedInMultiEditMode { get; set; }

    public TellaRa.SQLiteData.MessageDraft MessageDraft { get; set; }
    /// <summary>
    /// Reads Thread.Id, so Thread must be set before this is read, or a NullReferenceException
    /// follows.
    /// </summary>
    public long ThreadIdForDraft => Thread.Id;

    public TellaRa.Models.MessageThreads.Argument.RecipientApiModel MailBoxOwner { get; set; }
    public long? FolderId { get; set; }
    public string FolderName { get; set; }
    public long SubscriptionId { get; set; }

    public System.Collections.Generic.List<TellaRa.Models.MessageThreads.MessageRegardingChildren> RegardingChildren { get; set; }
}

/// <summary>
/// Adds the matched message for results from global search.
/// </summary>
public class SearchResultMessageGlobalSearchItem : BaseSearchResultMessageItem
{

    //Common/Find only implementation
    public virtual SearchResultMessage Message { get; set; }
}
