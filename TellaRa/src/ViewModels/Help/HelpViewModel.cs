/*
 * Plain data holder for one help entry: an optional title, the main text, and an optional link,
 * bold text and second paragraph.
 */
using I18NPortable;

namespace TellaRa.ViewModels.Help
{
    public class HelpViewModel
    {
        public static string ACCESS_HELP_TEXT => "HELP_GUIDE_HELP_ACCESS".Translate();

        public string Title { get; set; }
        public string HelpText { get; set; }
        public string Link { get; set; }
        public string TextLink { get; set; }
        public string BoldText { get; set; }

        public string HelpText2 { get; set; }

        /// <summary>
        /// False for null, empty or whitespace-only titles, such as those produced by
        /// CreateSimpleWithoutTitle.
        /// </summary>
        public bool ShouldShowTitle => !string.IsNullOrWhiteSpace(Title);

        /// <summary>
        /// Only title and helpText are required, and the other values default to null.
        /// </summary>
        public HelpViewModel(string title, string helpText, string textlink = null, string link = null, string boldtext = null, string helpText2 = null)
        {
            Title = title;
            HelpText = helpText;
            TextLink = textlink;
            Link = link;
            BoldText = boldtext;
            HelpText2 = helpText2;
        }

        public static HelpViewModel CreateSimpleWithoutTitle(string helpText)
        {
            return new HelpViewModel(title: null, helpText: helpText);
        }

        public static HelpViewModel CreateSimpleWithTitle(string title, string helpText)
        {
            return new HelpViewModel(title: title, helpText: helpText);
        }

        ~HelpViewModel()
        {
        }
    }
}
