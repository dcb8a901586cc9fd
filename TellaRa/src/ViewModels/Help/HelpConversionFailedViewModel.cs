/*
 * Holds the single help entry for a failed gallery conversion, built once in the constructor from
 * two translated strings.
 */
using I18NPortable;
using System.Collections.Generic;

namespace TellaRa.ViewModels.Help
{
    public class HelpConversionFailedViewModel
    {
        public HelpConversionFailedViewModel() {
            SetTexts();
        }

        public static string ConversionFailedTitle => "GALLERY_CONVERSION_FAILED_TITLE".Translate();
        public static string ConversionFailedText=> "GALLERY_CONVERSION_FAILED".Translate();

        public List<HelpViewModel> HelpMessages;
        
        /// <summary>
        /// Assigns a new list instead of appending, so a repeated call never accumulates entries.
        /// </summary>
        private void SetTexts()
        {
            HelpMessages = new List<HelpViewModel>
            {
                new HelpViewModel(ConversionFailedTitle, ConversionFailedText),
            };
        }
    }
}
