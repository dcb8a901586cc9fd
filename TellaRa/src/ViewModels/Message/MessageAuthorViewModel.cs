/*
 * Represents a message author or recipient as a selectable item whose identity is its numeric Id
 * alone. Two instances with the same Id compare equal and hash alike regardless of name, inbox
 * flag or institution, so hashed collections collapse them. The displayed Text appends the
 * institution name when one is known. Three constructors cover plain authors, authors with
 * institution and common-inbox type, and authors rebuilt from a stored draft.
 */
using System;
using TellaRa.Enums.Messages;
using TellaRa.Models.Search;
using TellaRa.SQLiteData.Models.MessageDrafts;

namespace TellaRa.ViewModels.Message
{
    public class MessageAuthorViewModel : SelectionControl, IEquatable<MessageAuthorViewModel>
    {
        #region IEquatable
        public bool Equals(MessageAuthorViewModel other)
        {
            // Only Id is compared; Name, institution and inbox type play no part in equality.
            return other.Id == this.Id;
        }

        public override bool Equals(object obj)
        {
            MessageAuthorViewModel draftAuthor = obj as MessageAuthorViewModel;
            return (draftAuthor != null && this.Equals(draftAuthor));
        }

        public override int GetHashCode()
        {
            // Hashing on Id keeps hash codes consistent with Equals.
            return Id.GetHashCode();
        }
        #endregion

        #region SelectionControl

        public override string Text { 
            // For name "X" and institution "Y" this yields "X (Y)"; a null or empty institution
            // yields just the name.
            get => FormatTextInAuthorName(this.Name, InstitutionName);
            // Writing Text replaces only Name, so reading Text back adds the institution suffix
            // again.
            set => Name = value;
        }
        #endregion


        private static string FormatTextInAuthorName(string name, string institution)
        {
            if (string.IsNullOrEmpty(institution))
            {
                return name;
            }
            return name + " (" + institution + ")";
        }

        public string Name { get; set; }

        /// <summary>
        /// Id, IsCommonInbox and InstitutionCode are get-only and fixed by the constructors.
        /// </summary>
        public long Id { get; }

        public bool IsCommonInbox { get; }

        public string InstitutionCode { get; }

        public string InstitutionName { get; set; }

        public CommonInboxType CommonInboxType { get; set; }


        /// <summary>
        /// InstitutionCode and InstitutionName stay null here, and CommonInboxType keeps its enum
        /// default.
        /// </summary>
        public MessageAuthorViewModel(string name, long id, bool isCommonInbox)
        {
            this.Name = name;
            this.Id = id;
            this.IsCommonInbox = isCommonInbox;
        }

        /// <summary>
        /// CommonInboxType is Institutional unless a caller passes another value.
        /// </summary>
        public MessageAuthorViewModel(string name, long id, bool isCommonInbox, string institutionCode, string institutionName, CommonInboxType commonInboxType = CommonInboxType.Institutional)
        {
            this.Name = name;
            this.Id = id;
            this.IsCommonInbox = isCommonInbox;
            this.InstitutionCode = institutionCode;
            this.InstitutionName = institutionName;
            this.CommonInboxType = commonInboxType;
        }

        /// <summary>
        /// A draft author carries only name, id and the common-inbox flag, so institution data is
        /// not restored.
        /// </summary>
        public MessageAuthorViewModel(MessageThreadDraftAuthor draft)
            : this(draft.Name, draft.Id, draft.IsCommonInbox)
        {
        }
    }
}
