/*
 * Builds and caches, per message id, the "seen by" information shown for messages in a thread.
 * SetProperties must run first: it stores the thread's recipients and mailbox owner and rebuilds
 * the cache for the given messages. GetMessageSeenByFromMessageViewModel then serves entries from
 * that cache, computing and storing any message not yet present. Seen-by names and counts are
 * filled in only when the current profile is an employee and the message has a sender; forwarded
 * messages get ShowSeenBy false.
 */
using TellaRa.DTOs;
using TellaRa.Enums;
using TellaRa.Models.MessageThreads.Argument;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels;
using TellaRa.ViewModels.MessageThreads;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.Utils
{
	public class MessageCellContentHelper
	{
		private ProfileManager _profileManager;
		private Models.MessageThreads.Argument.RecipientApiModel ThreadMailBoxOwner { get; set; }
		private List<Models.MessageThreads.Messages.MessagesInThreadDto.RecipientDto> _recipients;

		private Dictionary<string, MessageSeenBy> _seenByDictionary = new Dictionary<string, MessageSeenBy>();

		public MessageCellContentHelper()
		{
			_profileManager = ProfileManager.Instance;
		}

		public void SetProperties(List<MessageViewModel> messages, ThreadSubscriptionInfoViewModel threadSubscriptionInfoViewModel)
		{
			_recipients = threadSubscriptionInfoViewModel.Recipients;
			ThreadMailBoxOwner = threadSubscriptionInfoViewModel.MailBoxOwner;

			_seenByDictionary = GenerateSeenByList(messages);
		}

		private Dictionary<string, MessageSeenBy> GenerateSeenByList(List<MessageViewModel> messages)
		{
			Dictionary<string, MessageSeenBy> seenByList = new Dictionary<string, MessageSeenBy>();
			for (int i = 0; i < messages.Count; i++)
			{
				MessageViewModel message = messages[i];
				MessageSeenBy seenByModel = GenerateMessageSeenByModel(message, _recipients);

				try
				{
					// A later message with the same id replaces the earlier entry; a null id makes
					// the dictionary throw ArgumentNullException, which is caught so that message
					// simply gets no entry.
					if (seenByList.ContainsKey(message.Id))
					{
						seenByList[message.Id] = seenByModel;
					}
					else
					{
						seenByList.Add(message.Id, seenByModel);
					}
				}
				catch (System.ArgumentNullException)
				{
				}
			}

			return seenByList;
		}

		private MessageSeenBy GenerateMessageSeenByModel(MessageViewModel message, List<Models.MessageThreads.Messages.MessagesInThreadDto.RecipientDto> recipients)
		{
			MessageSeenBy seenByModel = new MessageSeenBy();


			if (message?.MessageType == MessageType.Forward)
			{
				seenByModel.ShowSeenBy = false;
				return seenByModel;
			}

			if (TellaRa.Services.Singleton.ProfileManager.Instance.IsEmployee())
			{
				if (message?.Sender != null)
				{
					seenByModel.MessageId = message.Id;
					// Eligible recipients exclude the sender and anyone whose LeaveTime is at or
					// before the send time. Example: five recipients, one the sender and one who
					// left before sending, gives three eligible; if two of them read it, the
					// counts passed below are 2, 3 and 5.
					List<Models.MessageThreads.Messages.MessagesInThreadDto.RecipientDto> allRecipientsThatCanSeeMessageExceptTheSender = recipients
						.Where(recipient => recipient != null)
						.Where(recipient => !IsRecipientTheMessageSender(recipient, message) && IsRecipientAbleToSeeMessage(recipient, message))
						.ToList();

					List<Models.MessageThreads.Messages.MessagesInThreadDto.RecipientDto> seenByListExceptTheSender = allRecipientsThatCanSeeMessageExceptTheSender
						.Where(recipient => recipient != null)
						.Where(recipient => RecipientHasSeenMessage(recipient, message))
						.ToList();


					foreach (Models.MessageThreads.Messages.MessagesInThreadDto.RecipientDto recipientDto in seenByListExceptTheSender)
					{
						
						if (IsRecipientLoggedInUser(recipientDto))
						{
							// The logged-in user is listed as the YOU_TEXT constant rather than by
							// display name.
							seenByModel.LongString.Add(MessageSeenBy.YOU_TEXT);
						}
						else
						{
							ProfileRecipientViewModel profileRecipientViewModel = new ProfileRecipientViewModel(entityName: recipientDto.FullName, metadata: recipientDto.Metadata);
							seenByModel.LongString.Add(profileRecipientViewModel.DisplayName);
						}
					}

					seenByModel.SetSeenByNumbers(seenByListExceptTheSender.Count, allRecipientsThatCanSeeMessageExceptTheSender.Count, recipients.Count);
					return seenByModel;
				}
			}
			return seenByModel;
		}

		private bool RecipientHasSeenMessage(Models.MessageThreads.Messages.MessagesInThreadDto.RecipientDto recipient, MessageViewModel message)
		{
			// The thread's own mailbox owner always counts as having seen the message, whatever
			// its read time.
			if (recipient.MailBoxOwner.Equals(ThreadMailBoxOwner))
			{
				return true;
			}

			if (recipient.LastReadTimeStamp == null)
			{
				return false;
			}

			// Both times are compared with milliseconds removed, so a read at 10:00:05.300 of a
			// message sent at 10:00:05.800 counts as seen.
			return System.DateTime.Compare(DateUtils.RemoveMilisecondsInDateTime(recipient.LastReadTimeStamp.Value), DateUtils.RemoveMilisecondsInDateTime(message.SendDateTime)) >= 0;
		}

		private bool IsRecipientAbleToSeeMessage(Models.MessageThreads.Messages.MessagesInThreadDto.RecipientDto recipient, MessageViewModel message)
		{
			return recipient != null && (recipient.LeaveTime == null || recipient.LeaveTime > message.SendDateTime);
		}

		private bool IsRecipientTheMessageSender(Models.MessageThreads.Messages.MessagesInThreadDto.RecipientDto recipient, MessageViewModel message)
		{
			return object.Equals(recipient.MailBoxOwner, message.Sender.MailBoxOwner);
		}

		private bool IsRecipientLoggedInUser(Models.MessageThreads.Messages.MessagesInThreadDto.RecipientDto recipient)
		{
			if (recipient.MailBoxOwner.RecipientType == RecipientApiType.InstitutionProfile)
			{
				// Only institution-profile recipients can match; the recipient's institution
				// profile id is mapped to a profile id and compared with the current profile's id.
				return _profileManager.Profile.InstitutionProfile.ProfileId == ProfileManager.Instance.GetProfileIdByInstProfileId(recipient.MailBoxOwner.Id);
			}

			return false;
		}

		public MessageSeenBy GetMessageSeenByFromMessageViewModel(MessageViewModel message)
		{
			if (_seenByDictionary.ContainsKey(message.Id))
			{
				return _seenByDictionary[message.Id];
			}
			else
			{
				MessageSeenBy messageSeenBy = GenerateMessageSeenByModel(message, _recipients);
				// Computed on demand for messages that were not passed to SetProperties, then
				// stored so later lookups reuse it.
				_seenByDictionary.Add(message.Id, messageSeenBy);
				return messageSeenBy;
			}
		}
	}
}
