using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.Interfaces;
using TellaRa.Models.ComeGo;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;

namespace TellaRa.DataManager
{
    /// <summary>
    /// Loads and keeps the presence configuration of all the guardian's children, joined with each
    /// child's current presence status. The loaded data is shared by every instance and kept until a
    /// forced refresh or until the profile's children change.
    /// </summary>
    public class ComeGoConfigurationDataManager
    {
        private static ComeGoConfigurationDataManager _instance;
        public static ComeGoConfigurationDataManager Instance => _instance ??= new ComeGoConfigurationDataManager();

        private static ComeGoConfigurationViewModel _configuration;
        private static List<long> _configurationChildIds = new List<long>();

        private readonly IComeGoServiceManager _comeGoServiceManager;

        public ComeGoConfigurationDataManager() : this(new ComeGoServiceManager())
        {
        }

        public ComeGoConfigurationDataManager(IComeGoServiceManager comeGoServiceManager)
        {
            _comeGoServiceManager = comeGoServiceManager;
        }

        public async Task<ComeGoConfigurationViewModel> FetchData(bool forceRefresh = false)
        {
            var childIds = ProfileManager.Instance.ChildrenIdList;
            if (!forceRefresh && _configuration != null && _configurationChildIds.SequenceEqual(childIds))
            {
                return _configuration;
            }

            var configurationsTask = _comeGoServiceManager.GetPresenceConfigurationByChildrenIds(childIds.ToArray());
            var statesTask = _comeGoServiceManager.GetChildrenState();
            var configurations = await configurationsTask ?? new List<Models.ComeGo.PresenceConfiguration.PresenceConfigurationChildResultModel>();
            var states = await statesTask ?? new List<ChildStatus>();

            _configuration = Join(configurations, states, ProfileManager.Instance.GetChildren());
            _configurationChildIds = childIds;
            return _configuration;
        }

        /// <summary>
        /// One entry per child that has a configuration, in the order the server sent them. The
        /// status and student come from the child's status when there is one, else the student is
        /// made from the guardian's own child profile.
        /// </summary>
        public static ComeGoConfigurationViewModel Join(
            List<Models.ComeGo.PresenceConfiguration.PresenceConfigurationChildResultModel> configurations,
            List<ChildStatus> states,
            List<Models.ProfileModels.ChildProfile> children)
        {
            return new ComeGoConfigurationViewModel
            {
                ConfigurationData = configurations
                    .Where(configuration => configuration?.PresenceConfiguration != null)
                    .Select(configuration =>
                    {
                        var state = states.FirstOrDefault(x => x.InstitutionProfileId == configuration.UniStudentId);
                        var child = children?.FirstOrDefault(x => x.InstProfileId == configuration.UniStudentId);
                        return new ComeGoConfigurationChildViewModel
                        {
                            UniStudentId = configuration.UniStudentId,
                            PresenceConfiguration = configuration.PresenceConfiguration,
                            State = state?.State ?? default,
                            UniStudent = state?.UniStudent ?? new ComeGoUniStudentProfile
                            {
                                Id = configuration.UniStudentId,
                                InstitutionProfileId = configuration.UniStudentId,
                                Name = child?.Name,
                                InstitutionCode = child?.InstCode
                            }
                        };
                    })
                    .ToArray()
            };
        }
    }
}
