using TellaRa.Interfaces;

namespace TellaRa.ViewModels.MoreOptionsDropdown
{
    public class MoreOptionsDropDownItemViewModel : IHasImageResource
    {
        public object ImageResource { get; set; } // needed for the interface to be compatible with the Drop-Down
        public string Title { get; set; }

        public override string ToString()
        {
            // A null Title yields an empty string, so the drop-down never displays "null" or
            // throws.
            return Title ?? string.Empty;
        }
    }	
}
