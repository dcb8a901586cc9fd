/*
 * Loads the coming week of birthdays and groups them by date. LoadDataFromApi must run first to
 * fill Data, which GetBirthdayGroupsDay then reads; before a load the groups list is empty.
 */
using TellaRa.Models.Calendar;
using TellaRa.Models.Calendar.Birthday;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using System.Threading;

namespace TellaRa.ViewModels.Calendar.Birthday
{
    public class BirthdayPageViewModel
    {
        public List<BirthdayViewModel> Data { get; set; }

        public List<BirthdayGroupViewModel> GetBirthdayGroupsDay()
        {
            // Null or empty Data yields an empty list, never null.
            if (Data == null || !Data.Any())
            {
                return new List<BirthdayGroupViewModel>();
            }

            // Entries pass through DistinctByCustom keyed on InstitutionProfileId. They are then
            // grouped by their projected birthday, which is in the current year or, in December,
            // next year, and the groups are sorted by ascending date.
            return Data.DistinctByCustom(x => x.InstitutionProfileId).GroupBy(x => x.BirthdayOfThisYear).Select(x => new BirthdayGroupViewModel
            {
                Date = x.Key,
                Birthdays = x.ToList()
            }).OrderBy(x => x.Date).ToList();
        }

        public async Task LoadDataFromApi(CancellationToken token)
        {
            var serviceManager = new ServiceManagers.CalendarServiceManager();

            string[] instCodes;
            // An active delegate narrows the query to that delegate's single institution.
            // Otherwise guardians query their selected children's institutions and everyone else
            // their selected institutions.
            if (DelegateAccessManager.Instance.CurrentDelegate != null)
            {
                instCodes = new string[] { DelegateAccessManager.Instance.CurrentDelegate.InstitutionCode };
            }
            else instCodes = ProfileManager.Instance.IsGuardian()
                ? ProfileManager.Instance.SelectedChildren.Select(arg => arg.InstCode).ToArray()
                : ProfileManager.Instance.SelectedInstitutions.Select(arg => arg.InstitutionCode).ToArray();

            var d = DateUtils.GetDateOnly(DateTime.Now);
            var results = await serviceManager.GetBirthdays(new GetBirthdayEvents
            {
                Start = d,
                End = d.AddDays(7).AddSeconds(-1),
                InstCodes = instCodes
            }, ctoken:token, showError:true);

            // A null result becomes an empty list, so Data is not null after a completed load.
            var data = results != null ? results.Select(x => new BirthdayViewModel(x)).ToList() : new List<BirthdayViewModel>();

            Data = data;
        }
    }
}
