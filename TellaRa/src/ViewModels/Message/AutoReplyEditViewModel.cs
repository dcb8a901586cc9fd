/*
 * Holds the form state for creating or editing a message auto-reply. The parameterless constructor
 * prefills a new reply window, while the other constructor copies an existing result and marks the
 * model as editing. ToSetAutoReplyArguments then packs only the dates and text into request
 * arguments, leaving out Id and IsEditing.
 */
using System;
using TellaRa.Interfaces;
using TellaRa.Models.MessageThreads.AutoReply.Argument;
using TellaRa.Models.MessageThreads.AutoReply.Result;
using TellaRa.Utils;
using TellaRa.Utils.ValidationPattern.Attributes;
using I18NPortable;

namespace TellaRa.ViewModels.Message
{
    public class AutoReplyEditViewModel : BaseViewModel
    {
        public AutoReplyEditViewModel()
        {
            StartDateTime = DateUtils.SetTimeToUpcomingHalfHour(DateTime.Now);
            // The default end is exactly one day after the computed start, so a start of 14:30
            // gives an end of 14:30 the next day.
            EndDateTime = StartDateTime.AddDays(1);
        }

        public AutoReplyEditViewModel(MessageAutoReplyResult autoReplyResult)
        {
            StartDateTime = autoReplyResult.StartDateTime;
            EndDateTime = autoReplyResult.EndDateTime;
            // The editor works on the HTML form of the stored reply text.
            ReplyText = autoReplyResult.ReplyText.Html;
            Id = autoReplyResult.Id;
            // IsEditing is set only by this constructor; new replies keep the default false.
            IsEditing = true;
        }
        public bool IsEditing;
        public SetAutoReplyArguments ToSetAutoReplyArguments()
            => new SetAutoReplyArguments { StartDateTime = this.StartDateTime, EndDateTime = this.EndDateTime, ReplyText = this.ReplyText };

        [Required(ErrorMessageKey = "MESSAGE_STARTDATE_NEEDS_TO_BE_FILLED")]
        public DateTime StartDateTime { get; set; }
        /// <summary>
        /// Unlike the start, the end has no Required check and may stay null.
        /// </summary>
        public DateTime? EndDateTime { get; set; }

        [Required(ErrorMessageKey = "MESSAGE_MESSAGE_MISSING")]
        public string ReplyText { get; set; }
        public long? Id { get; set; }

        #region Strings
        /// <summary>
        /// These labels are translated again on every read.
        /// </summary>
        public static string StartDateLabelText { get { return "MESSAGE_AUTOREPLY_START".Translate(); } }
        public static string EndDateLabelText { get { return "MESSAGE_AUTOREPLY_END".Translate(); } }
        public static string MessagePlaceholder { get { return "MESSAGE_TYPING_PLACEHOLDER".Translate(); } }
        public static string ACCESS_CREATE_BTN { get { return "ACCESS_ADD_BUTTON".Translate(); } }

        #endregion
    }
}
