/*
 * Items for the contact list group filter, each exposing display text, an indent level and whether
 * it can be selected. The info and section holders are fixed, non-selectable headings. Selectable
 * items wrap a group or institution model and compare equal by that model. Each one gets a chance
 * to write its filter into a GetProfileContactListRequestModel passed by ref.
 */
using TellaRa.Models.ProfileModels.Contact;

namespace TellaRa.ViewModels.ContactList
{
    /// <summary>
    /// A non-selectable line of text, always at indent level 0.
    /// </summary>
    public class ContactListFilteringGroupInfoHolderItem : IContactListFilterGroupItem
    {
        public ContactListFilteringGroupInfoHolderItem(string text)
        {
            Text = text;
        }

        public bool Selectable => false;
        public int IndentLevel => 0;
        public string Text { get; }
    }

    /// <summary>
    /// A non-selectable heading whose indent is fixed at construction. ProfileId and DisplayName
    /// are left for callers to set.
    /// </summary>
    public class ContactListFilteringGroupSectionHolderItem : IContactListFilterGroupItem
    {
        public long ProfileId { get; set; }
        public string DisplayName { get; set; }
        public string Text { get; }
        public bool Selectable => false;
        public int IndentLevel { get; }
        
        public ContactListFilteringGroupSectionHolderItem(string text, int indentLevel)
        {
            Text = text;
            this.IndentLevel = indentLevel;
        }
    }
    
    public class ContactListFilteringGroupSelectableItem : ContactListFilteringSelectableItem
    {
        public GroupRecipientViewModel GroupModel;

        public ContactListFilteringGroupSelectableItem(GroupRecipientViewModel groupModel, int indentLevel)
            : base(indentLevel)
        {
            this.GroupModel = groupModel;
        }

        /// <summary>
        /// Writes the wrapped group's id into the caller's request model. The ref means the
        /// assignment lands in the caller's variable.
        /// </summary>
        internal override void ProcessProfileContactListRequestModel(ref GetProfileContactListRequestModel requestModel)
        {
            requestModel.GroupId = GroupModel.GroupId;
        }

        /// <summary>
        /// Two group items are equal when their group models are equal. Anything else falls back to
        /// the base comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ContactListFilteringGroupSelectableItem it)
            {
                return it.GroupModel.Equals(this.GroupModel);
            }
            return base.Equals(obj);
        }

        public override string Text => GroupModel.Text;
    }

    public class ContactListFilteringInstitutionSelectableItem : ContactListFilteringSelectableItem
    {
        public InstitutionViewModel Institution;
        public ContactListFilteringInstitutionSelectableItem(InstitutionViewModel institution, int indentLevel) : base(indentLevel)
        {
            this.Institution = institution;
        }

        public override string Text { get => Institution.Name; }

        /// <summary>
        /// Two institution items are equal when their institution models are equal, even if their
        /// indent levels differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ContactListFilteringInstitutionSelectableItem it)
            {
                return it.Institution.Equals(this.Institution);
            }
            return base.Equals(obj);
        }

        internal override void ProcessProfileContactListRequestModel(ref GetProfileContactListRequestModel requestModel)
        {
            // do nothing here because when selecting institution parent want to filtering either by group or institution
        }
    }

    /// <summary>
    /// The shared base for selectable filter entries. Selectable is always true, and subclasses
    /// decide how a selection changes the request model.
    /// </summary>
    public abstract class ContactListFilteringSelectableItem : IContactListFilterGroupItem
    {
        public bool Selectable => true;
        public int IndentLevel { get; set; }
        public abstract string Text { get; }

        public ContactListFilteringSelectableItem(int indentLevel)
        {
            this.IndentLevel = indentLevel;
        }

        internal abstract void ProcessProfileContactListRequestModel(ref GetProfileContactListRequestModel requestModel);
    }
}
