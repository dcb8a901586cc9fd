/*
 * Supplies the calendar help guide as four title and text pairs covering filtering, opening the
 * calendar, giving permission and permission. The constructor creates HelpCalendar and fills it
 * through SetTexts. The static properties translate their keys on every read. The entries,
 * however, keep the strings translated when SetTexts ran, so a later language change does not
 * reach them.
 */
using I18NPortable;
using System.Collections.Generic;

namespace TellaRa.ViewModels.Help
{
    public class HelpCalendarViewModel
    {
        public List<HelpViewModel> HelpCalendar;

        public HelpCalendarViewModel()
        {
            HelpCalendar = new List<HelpViewModel>();

            SetTexts();
        }

        /// <summary>
        /// Upper-cased after translation using the current culture's casing rules.
        /// </summary>
        public static string PageTitle => "HELP_GUIDE_HELP".Translate().ToUpper();
        public static string Title => "HELP_GUIDE_TITLE".Translate();
        public static string TextTitleFilter => "HELP_GUIDE_TITLE_FILTER".Translate();
        public static string TextHelpFilter => "HELP_GUIDE_FILTER".Translate();
        public static string TextTitleOpenCalendar => "HELP_GUIDE_TITLE_OPEN_CALENDAR".Translate();
        public static string TextHelpOpenCalendar => "HELP_GUIDE_TEXT_OPEN_CALENDAR".Translate();
        public static string TextTitleGivePermission => "HELP_GUIDE_GIVE_TITLE_GIVE_PERMISSION".Translate();
        public static string TextHelpGivePermission => "HELP_GUIDE_GIVE_TEXT_GIVE_PERMISSION".Translate();
        public static string TextTitlePermission => "HELP_GUIDE_GIVE_TITLE_PERMISSION".Translate();
        public static string TextHelpPemission => "HELP_GUIDE_GIVE_TEXT_PERMISSION".Translate();
        
        /// <summary>
        /// Appends rather than replaces, so calling it again after construction adds a second set
        /// of four entries.
        /// </summary>
        public void SetTexts()
        {
            HelpViewModel Filter = new HelpViewModel
                (
                    title: TextTitleFilter,
                    helpText: TextHelpFilter
                );

            HelpViewModel OpenCalendar = new HelpViewModel
                (
                    title: TextTitleOpenCalendar,
                    helpText: TextHelpOpenCalendar
                );

            HelpViewModel GivePermission = new HelpViewModel
                    (
                        title: TextTitleGivePermission,
                        helpText: TextHelpGivePermission
                    );

            HelpViewModel Permission = new HelpViewModel
                    (
                        title: TextTitlePermission,
                        helpText: TextHelpPemission
                    );

            // The array order becomes the order of the entries in HelpCalendar.
            HelpViewModel[] helpArray = new HelpViewModel[]
            {
                Filter,
                OpenCalendar,
                GivePermission,
                Permission
            };

            HelpCalendar.AddRange(helpArray);
        }
    }
}
