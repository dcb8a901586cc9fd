namespace TellaRa.CustomViews.AutoCompleteControl.SearchRecipients
{
    /// <summary>
    /// Depth of a row in the recipient search list; the value is the row's indent.
    /// </summary>
    public enum SearchRecipientLevel
    {
        RecipientsCellLevel1 = 0,
        RecipientsCellLevel2 = 1,
        RecipientsCellLevel3 = 2,
        Recipient = RecipientsCellLevel1
    }
}
