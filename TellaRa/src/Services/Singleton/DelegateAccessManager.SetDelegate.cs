using System.Linq;
using System.Threading.Tasks;
using CommonServiceLocator;
using TellaRa.ServiceManagers;
using TellaRa.SQLiteData.Managers;

namespace TellaRa.Services.Singleton
{
    public partial class DelegateAccessManager
    {
        /// <summary>
        /// Acts for the employee with this institution profile id, or as the user again when the
        /// id is null. An id the user has no delegated access to, or a refusal by the backend,
        /// leaves the current delegate as it was.
        /// </summary>
        public async Task SetDelegate(long? institutionProfileId = null)
        {
            var calendarServiceManager = new CalendarServiceManager();
            DelegatedProfile newDelegate = null;

            if (institutionProfileId != null)
            {
                var accesses = await calendarServiceManager.GetInstitutionProfilesWithDelegatedAccesses();
                var item = accesses?.Data?.FirstOrDefault(x => x.InstProfileId == institutionProfileId);
                if (item == null)
                {
                    return;
                }

                newDelegate = new DelegatedProfile
                {
                    InstitutionProfileId = item.InstProfileId,
                    ProfileId = item.ProfileId,
                    FullName = item.FullName,
                    InstitutionCode = item.Institution?.InstitutionCode,
                    InstitutionName = item.Institution?.InstitutionName
                };
            }

            if (!await calendarServiceManager.SetDelegatedContext(institutionProfileId))
            {
                return;
            }

            CurrentDelegate = newDelegate;

            var delegatedContextManager = ServiceLocator.Current.GetInstance<SQLiteDelegatedContextManager>();
            if (newDelegate == null)
            {
                delegatedContextManager.DeleteInstitutionProfileIdOfCurrentDelegate();
            }
            else
            {
                delegatedContextManager.SaveInstitutionProfileIdOfCurrentDelegate(newDelegate.InstitutionProfileId);
            }

            NotifySubscribers();
        }

    }
}
