/*
 * A selectable entry for a taggable user. Its Text is always empty; its label lives in DisplayText
 * next to the profile ids.
 */
using TellaRa.CustomViews.AutoCompleteControl;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using I18NPortable;

namespace TellaRa.ViewModels.Gallery
{
    public class UserToTagItemViewModel : SelectionControl
    {
        public static string SaveButtonText => "MESSAGE_BUTTON_OK".Translate();

        public int ProfileId { get; set; }
        public int InstitutionProfileId { get; set; }
        public override string Text => string.Empty;
        public string DisplayText { get; set; }
    }
}
