namespace TellaRa.CustomViews.AutoCompleteControl.SearchRecipients
{
    /// <summary>
    /// What a recipient search page allows: the selectable types, whether rows may expand, whether
    /// guardian subgroups take in the OTP inboxes, and whether descendant groups are shown.
    /// </summary>
    public class SearchRecipientCellDataConfig
    {
        public SearchRecipientCellDataConfig(SearchRecipientTypeEnum searchRecipientType, bool hideExpandButton = false,
            bool shouldIncludeOtpInGuardianSubGroup = false, bool showDescendantGroups = false)
        {
            SearchRecipientType = searchRecipientType;
            HideExpandButton = hideExpandButton;
            ShouldIncludeOtpInGuardianSubGroup = shouldIncludeOtpInGuardianSubGroup;
            ShowDescendantGroups = showDescendantGroups;
        }

        public SearchRecipientTypeEnum SearchRecipientType { get; set; }
        public bool HideExpandButton { get; set; }
        public bool ShouldIncludeOtpInGuardianSubGroup { get; set; }
        public bool ShowDescendantGroups { get; set; }
    }
}
