/*
 * Renders help entries as an HTML fragment held in Html, and adds an extension method that
 * converts one entry directly.
 */
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.ViewModels.Help.HelpWebView
{
    public class HelpWebViewModel
    {
        public string Html { get; set; }

        /// <summary>
        /// Rebuilds Html from an empty string on each call. For each entry in list order, it writes
        /// a level-two heading for a non-empty Title and a paragraph for non-empty HelpText. Links,
        /// bold text and HelpText2 are not written. For example, one entry with title A and empty
        /// text yields only the heading for A, and an empty list yields an empty string.
        /// </summary>
        public void TranslateOldHelpViewModelToHtml(List<HelpViewModel> helpModels)
        {
            Html = string.Empty;
            foreach (var helpModel in helpModels)
            {
                if (!string.IsNullOrEmpty(helpModel.Title))
                {
                    Html += $"<h2>" + helpModel.Title + "</h2>";
                }
                if (!string.IsNullOrEmpty(helpModel.HelpText))
                {
                    Html += $"<p>" + helpModel.HelpText + "</p>";
                }
            }
        }

        public void TranslateOldHelpViewModelToHtml(params HelpViewModel[] helpModels)
        {
            TranslateOldHelpViewModelToHtml(helpModels.ToList());
        }

        public static HelpWebViewModel CreateAndTranslateOldHelpViewModelToHtml(HelpViewModel helpModel)
        {
            HelpWebViewModel model = new HelpWebViewModel();
            // A single entry binds to the params overload, which wraps it in a list.
            model.TranslateOldHelpViewModelToHtml(helpModel);
            return model;
        }
    }

    public static class HelpViewModelHelper
    {
        public static HelpWebViewModel ToHelpWebViewModel(this HelpViewModel self)
        {
            return HelpWebViewModel.CreateAndTranslateOldHelpViewModelToHtml(self);
        }
    }
}
