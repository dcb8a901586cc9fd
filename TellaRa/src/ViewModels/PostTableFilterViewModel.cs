/*
 * Holds paging and filter state for a post list. The group id is captured when the object is
 * built, while institution ids and codes are read from the profile manager on every access.
 */
using TellaRa.Enums.Posts;
using TellaRa.Services.Singleton;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.ViewModels
{
	public class PostTableFilterViewModel
	{
		public long? GroupId { get; set; } = GroupManager.Instance.ChoosingGroup?.Id;

		public PostTableFilterViewModel()
		{
			Page = 0;
			FilterType = PostFilterTypeEnum.All;
		}

		/// <summary>
		/// Page never drops below 0, while IncreasePage has no upper bound.
		/// </summary>
		public void DecreasePage()
		{
			if (Page > 0)
            {
				Page--;
            }
		}

		public void IncreasePage()
		{
			Page++;
		}

        public void ResetPage()
        {
            Page = 0;
        }

		public PostFilterTypeEnum FilterType { get; set; }

		public int Page { get; set; }

		public List<long> InstitutionProfileIds => ProfileManager.Instance.GenerateInstProfileIds(false, true);
        public List<string> RelatedInstitutions => ProfileManager.Instance.SelectedInstitutions.Select(x => x.InstitutionCode).ToList();
    }
}
