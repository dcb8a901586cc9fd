using System.Collections.Generic;
using System.Linq;
using TellaRa.Services.Singleton;

namespace TellaRa.Models.Search.RequestModels
{
    /// <summary>
    /// Allows for injecting SearchRecipients filtering logic
    /// </summary>
    public class SearchRecipientsFilterDelegate
    {
        /// <summary>
        /// Removes unwanted hits from recipient search results. Each list left null skips that
        /// check.
        /// </summary>
        private readonly bool _filterSelfOut;
        private readonly List<long?> _filterProfileIds;
        private readonly List<long> _filterInstitutionProfileIds;
        private readonly List<long> _filterCommonInboxIds;

        public SearchRecipientsFilterDelegate(bool filterSelfOut, List<long?> filterProfileIds = null, List<long> filterInstitutionProfileIds = null, List<long> filterCommonInboxIds = null)
        {
            _filterSelfOut = filterSelfOut;
            _filterProfileIds = filterProfileIds;
            _filterInstitutionProfileIds = filterInstitutionProfileIds;
            _filterCommonInboxIds = filterCommonInboxIds;
        }

        /// <summary>
        /// Allows for filtering Profiles directly in the Service by this
        /// </summary>
        public virtual List<SearchResultProfileItemFindRecipients> FilterProfiles(List<SearchResultProfileItemFindRecipients> profiles)
        {
            // Profiles whose institution profile id is in the exclusion list are dropped.
            if (_filterInstitutionProfileIds != null) {
                profiles = profiles.Where(x => !_filterInstitutionProfileIds.Contains(x.InstitutionProfileId)).ToList();
            }
            if (_filterProfileIds != null) {
                // Profiles with no ProfileId are dropped only when the list holds a null
                // entry.
                profiles = profiles.Where(x => !_filterProfileIds.Contains(x.ProfileId)).ToList();
            }

            // Checked last and reads the current profile when called; profiles with no ProfileId
            // are kept here.
            if (_filterSelfOut)
            {
                return profiles.Where(x => x.ProfileId != ProfileManager.Instance.ProfileId).ToList();
            }

            return profiles;
        }

        /// <summary>
        /// Allows for filtering Common Inboxes directly in the Service by this
        /// </summary>
        public List<SearchResultCommonInboxItem> FilterCommonInboxes(List<SearchResultCommonInboxItem> commonInboxes)
        {
            // When no list is given, the input list itself is returned rather than a copy.
            if (_filterCommonInboxIds != null) {
                return commonInboxes.Where(x => !_filterCommonInboxIds.Contains(x.Id)).ToList();
            }

            return commonInboxes;
        }
    }
}
