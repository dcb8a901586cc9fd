/*
 * Holds the signed-in user's profile: contact details, role, page configuration, institutions,
 * children and municipal groups. Assigning Children or Institutions also sets their Selected
 * flags, and null is replaced by an empty list. InstitutionProfileIds combines the ids of both
 * lists. The hash code depends only on the page configuration and the communication block.
 */
using TellaRa.DTOs.Group.RequestModel;
using TellaRa.Enums;
using TellaRa.Enums.Groups;
using TellaRa.Mapper;
using TellaRa.Models.Groups;
using TellaRa.Models.Institutions;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Gallery;
using I18NPortable;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
namespace TellaRa.Models.ProfileModels
{
	public class Profile
	{
		public long Id { get; set; }

		public InstitutionProfile InstitutionProfile { get; set; }

		private List<ChildProfile> _children = new List<ChildProfile>();

		// Replace: the reply's list goes through the setter (which selects the children) instead of
		// being added to the empty list above.
		[JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
		public List<ChildProfile> Children
		{
			get => _children;
			set
			{
				// Null becomes an empty list, so Children is never null after a set.
				if (value != null)
				{
					_children = value.OrderBy(x => x.Name).ToList();
					// Children are first sorted by name. With seven or more distinct profile ids,
					// only the child with the lowest ProfileId is marked selected. Six or fewer
					// are all marked selected. Flags already true are never cleared.
					if (_children
							.DistinctByCustom(child => child.ProfileId).Count() > 6)
					{
						_children.OrderBy(child => child.ProfileId).First().Selected = true;
					}
					else
					{
						foreach (var child in _children)
						{
							child.Selected = true;
						}
					}
				}
				else
				{
					_children = new List<ChildProfile>();
				}
			}
		}

		private List<Institution> _institutions;

		public List<Institution> Institutions
		{
			get => _institutions;
			set
			{
				if (value != null)
				{
					_institutions = value;
					// With more than six institutions, only the one matching InstitutionProfile's
					// id is selected, so InstitutionProfile must already be set. With six or
					// fewer, all are selected. The caller's list is kept as is.
					if (_institutions.Count > 6)
					{
						_institutions.FirstOrDefault(x => x.InstitutionProfileId == InstitutionProfile.InstitutionProfileId).Selected = true;
					}
					else
					{
						foreach (var institution in _institutions)
						{
							institution.Selected = true;
						}
					}
				}
				else
				{
					_institutions = new List<Institution>();
				}
			}
		}

		public List<TellaRa.Models.Groups.Group> MunicipalGroups { get; set; }

		public string Phonenumber { get; set; }

		[JsonProperty("email")]
		public string ExternalEmail { get; set; }

		public string WorkPhonenumber { get; set; }

		public string HomePhonenumber { get; set; }

		public string MobilePhonenumber { get; set; }

		public object Administrator { get; set; }

		public string FirstName { get; set; }

		public string LastName { get; set; }

		public string UserId { get; set; }

		/// <summary>
		/// Joins first and last name with a space. For example, Ann and Lee give "Ann Lee".
		/// </summary>
		public string FullName => $"{FirstName} {LastName}";

		public string PortalRole { get; set; }

		public bool IsSteppedUp { get; set; }

		public List<object> GroupHomes { get; set; }

		public bool IsGroupHomeAdmin { get; set; }

		public PageConfiguration PageConfiguration { get; set; }

		public override int GetHashCode()
		{
			// Only PageConfiguration and the communication block feed the hash. InstitutionProfile
			// must be non-null.
			return ViewModelUtils.Instance.GenerateHashCode(
				PageConfiguration,
				InstitutionProfile.CommunicationBlock);
		}

		/// <summary>
		/// Builds a new list each read: institution profile ids first, then each child's
		/// InstProfileId. Duplicates are kept.
		/// </summary>
		public List<long> InstitutionProfileIds
		{
			get {

				var instIds = new List<long>();

				if (Institutions != null && Institutions.Any())
				{
					foreach (var institution in Institutions)
					{
						instIds.Add(institution.InstitutionProfileId);
					}
				}

				if (Children != null && Children.Any())
				{
					instIds.AddRange(Children.Select(x => x.InstProfileId).ToList());
				}

				return instIds;
			}
		}

		public InstitutionViewModel GetInstituionViewModel(string institutionCode)
		{
			// Matches the institution code ignoring case. The first match, or null when none
			// matches, is passed to the mapper.
			var institution = Institutions.FirstOrDefault(x =>
				string.Equals(x.InstitutionCode, institutionCode, System.StringComparison.OrdinalIgnoreCase));
			var instViewModel = AutoMapperConfig.AulaMapper.Map<InstitutionViewModel>(institution);
			return instViewModel;
		}
		}
}
