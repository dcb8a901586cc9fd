/*
 * Holds an image, regular and bold text, and a recipient for one profile entry; the recipient
 * starts as an empty instance, not null.
 */
namespace TellaRa.ViewModels.common
{
    public class GenericProfileItem
    {
        public ImageViewModel ImageViewModel { get; set; }
        public string RegularText { get; set; }
        public string BoldText { get; set; }
        public ProfileRecipientViewModel RecipientViewModel { get; set; } = new ProfileRecipientViewModel();
    }
}
