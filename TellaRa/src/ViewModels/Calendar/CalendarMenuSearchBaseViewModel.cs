/*
 * Abstract base for the calendar menu's search screens. It holds the translated OK button title
 * and search placeholder and stores the purpose passed to the constructor, while subclasses supply
 * the title, the subtitle and the autocomplete selection page view model.
 */
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using I18NPortable;

namespace TellaRa.ViewModels.Calendar
{
    public abstract class CalendarMenuSearchBaseViewModel : BaseViewModel
    {
        public readonly string SaveBtnTitle = "OK".Translate().ToUpper();

        public readonly string SearchPlaceholderText =
            "CALENDAR_CREATE_EVENT_SEARCH_RECIPIENT_PLACEHOLDER".Translate();

        public CalendarMenuSearchPurpose Purpose;

        public CalendarMenuSearchBaseViewModel(CalendarMenuSearchPurpose purpose)
        {
            this.Purpose = purpose;
        }

        ~CalendarMenuSearchBaseViewModel()
        {
        }

        public abstract string ViewTitle { get; }
        public abstract string SubTitle { get; }

        public abstract SearchRecipientsAutoCompleteControlSelectionPageViewModel
            GetAutoCompleteSelectionPageViewModel();
    }
}
