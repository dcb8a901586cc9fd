/*
 * Describes a post found by search, with its content, timestamps, receiving group names and
 * creator.
 */
using System;
using TellaRa.Enums.Document;
using TellaRa.Enums.Search;
using TellaRa.Utils;

namespace TellaRa.Models.Search;

public class SearchResultPostItem : SearchResultItem
{
    public long Id { get; set; }
    public string Title { get; set; }
    public string Content { get; set; }
    public DateTime Timestamp { get; set; }
    public DateTime PublishAt { get; set; }
    /// <summary>
    /// EditedAt is null when the post has no edit time.
    /// </summary>
    public DateTime? EditedAt { get; set; }
    public string[] ReceiverGroups { get; set; }
    public Creator Creator { get; set; }
}
