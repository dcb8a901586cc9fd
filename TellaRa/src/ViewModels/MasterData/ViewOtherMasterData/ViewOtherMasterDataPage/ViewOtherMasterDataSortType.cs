/*
 * Wraps one personal-reference order field as a selectable sort option, with display text from the
 * field's friendly string, which ToString returns.
 */
using TellaRa.Enums.Profile.MasterData;

namespace TellaRa.ViewModels.MasterData.ViewOtherMasterData.ViewOtherMasterDataPage
{
    public class ViewOtherMasterDataSortType : SortControl
    {
        public ViewOtherMasterDataSortType(GetPersonalReferenceDataOrderFieldEnum sortType)
        {
            Value = sortType;
            Text = sortType.ToFriendlyString();
        }

        public GetPersonalReferenceDataOrderFieldEnum Value { get; set; }

        public bool Equals(ViewOtherMasterDataSortType other)
        {
            // Equality compares only the order field and ignores text and selection.
            return Value == other.Value;
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
