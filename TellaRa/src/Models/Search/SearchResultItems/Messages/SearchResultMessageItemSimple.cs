/*
 * A flat message search result that stores the message as plain text, together with its thread,
 * subscription and mailbox owner.
 */
using System;
using System.Runtime.CompilerServices;
using TellaRa.Models.MessageThreads;
using TellaRa.Enums.Gallery;
using TellaRa.Enums.Calendar;
using TellaRa.Models.Calendar;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Models.Messages;
using TellaRa.Models.MessageThreads.Argument;
using TellaRa.Models.Search.SearchResultItems;
using TellaRa.Models.Search.SearchResultItems.Messages;

namespace TellaRa.Models.Search.SearchResultItems.Messages;
public class SearchResultMessageItemSimple : SearchResultItem {
			public string MessageId { get; set; }
			public string Message { get; set; }
			public long SubscriptionId { get; set; }
			public string Author { get; set; }
			public string Metadata { get; set; }
			public long ThreadId { get; set; }
			public string Title { get; set; }
			/// <summary>
			/// Arrives as a plain flag from the response, and nothing in this class acts on it.
			/// </summary>
			public bool StepUpRequired { get; set; }
			/// <summary>
			/// Nullable, so a thread with no latest send time keeps null.
			/// </summary>
			public System.Nullable<System.DateTime> LatestMessageSendTime { get; set; }
			public RecipientApiModel MailBoxOwner { get; set; }
		}
