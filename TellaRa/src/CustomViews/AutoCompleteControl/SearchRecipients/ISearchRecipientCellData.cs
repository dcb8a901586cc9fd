using System.Collections.Generic;
using TellaRa.Interfaces;

namespace TellaRa.CustomViews.AutoCompleteControl.SearchRecipients
{
    /// <summary>
    /// A row of the recipient search: it may be selected under a config, and may expand into
    /// nested rows (a group into its roles, a role into its members, a child into its relations).
    /// </summary>
    public interface ISearchRecipientCellData : IControlWithText
    {
        string InstitutionCode { get; }
        string ResultText { get; }
        int? NumberOfAdultParticipants { get; set; }
        int? NumberOfChildParticipants { get; set; }

        /// <summary>
        /// True while the nested rows are loaded and shown.
        /// </summary>
        bool Expanding { get; }

        bool IsAbleToSelect(SearchRecipientCellDataConfig config);
        bool IsAllowedToShowExpandableButton(SearchRecipientCellDataConfig config);
        bool IsItemSelected(List<IControlWithText> selectedData);

        void ClearExpandable();
        IEnumerable<ISearchRecipientCellData> GetExpandableData();
        IEnumerable<ISearchRecipientCellData> LoadExpandable(List<ISearchRecipientCellData> selectedItems, SearchRecipientCellDataConfig config);

        /// <summary>
        /// Adds or removes the row (and the rows that follow it) in selectedItems. A null
        /// toggleSelected toggles by current membership; true deselects, false selects.
        /// </summary>
        void OnEntitySelected(List<ISearchRecipientCellData> selectedItems, SearchRecipientCellDataConfig config, bool? toggleSelected = null);
    }
}
