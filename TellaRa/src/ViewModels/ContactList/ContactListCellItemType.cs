namespace TellaRa.ViewModels.ContactList
{
    /// <summary>
    /// Row kinds of the contact list: a contact, or the single notice row shown when there are none.
    /// </summary>
    public enum ContactListCellItemType
    {
        Normal,
        NoContacts
    }
}
