/*
 * Turns one child's presence result into the data a list row binds to. The constructor maps past
 * and future activity results through their factory methods, passing along the model's default
 * entry and exit time flags. Properties then derive display flags, the highlighted activities,
 * status texts and a profile image from those lists and the wrapped model on every read. The
 * comment dialog is built only on demand, through the dialog service fetched from the service
 * locator. IsShown is the only local state that changes, and it is flipped by Toggle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using TellaRa.DomainService.ComeGo;
using TellaRa.Enums.ComeGo;
using TellaRa.Models.Common;
using TellaRa.Models.ComeGo.ActivityList;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using CommonServiceLocator;
using I18NPortable;

namespace TellaRa.ViewModels.ComeGo.ActivityList
{
	public class ChildActivityItemViewModel
	{
		private readonly ActivityListChildPresenceResultModel _activityRemoteModel;
		private readonly IComeGoEmployeeDashboardWeekOverviewDomainService _iComeGoEmployeeDomainService;

		public ChildActivityItemViewModel(ActivityListChildPresenceResultModel activity, IComeGoEmployeeDashboardWeekOverviewDomainService iComeGoEmployeeDomainService)
		{
			_activityRemoteModel = activity;
			// The past factory returns an item for every activity type, so no null filtering is
			// needed here.
			PastActivities = activity.PastActivities.Select(pastActivity =>
			{
				return PastPresenceActivityItemViewModel.FromResultViewModel(pastActivity, _activityRemoteModel.IsDefaultEntryTimes, _activityRemoteModel.IsDefaultExitTimes);
			}).ToList();
			// The future factory returns null for activity types it does not map, and the Where
			// drops those so later Any, Count and First calls see only real items.
			FutureActivities = activity.FutureActivities
				.Select(futureActivity => FuturePresenceActivityItemViewModel.FromResultViewModel(futureActivity, _activityRemoteModel.IsDefaultEntryTimes, _activityRemoteModel.IsDefaultExitTimes))
				.Where(x => x != null)
				.ToList();
			_iComeGoEmployeeDomainService = iComeGoEmployeeDomainService;
		}

		/// <summary>
		/// Builds a new list on each read, with past activities first and then future ones, so
		/// callers should not expect changes to it to last.
		/// </summary>
		public List<IPresenceActivityItem> ChildActivities
		{
			get
			{
				List<IPresenceActivityItem> items = new List<IPresenceActivityItem>();
				items.AddRange(PastActivities);
				items.AddRange(FutureActivities);
				return items;
			}
		}

		/// <summary>
		/// Emphasis also needs at least one future activity, even when the model flags the child as
		/// emphasized.
		/// </summary>
		public bool IsEmphasized => _activityRemoteModel.IsEmphasized && FutureActivities.Any();
		public bool ShouldShowActivitiesView => FutureActivities.Any() || PastActivities.Any();
		/// <summary>
		/// Tablets allow one past item in detail-only mode, while phones allow none. For example,
		/// one past and one future activity gives true on a tablet and false on a phone.
		/// </summary>
		public bool ShouldOnlyShowDetail => FutureActivities.Count <= 1 && (Services.Singleton.DeviceManager.Instance.IsTablet ? PastActivities.Count <= 1 : !PastActivities.Any());
		/// <summary>
		/// The earliest future item is the first in the list, and the latest past item is the last.
		/// </summary>
		public IPresenceActivityItem HighlightedFutureActivity => FutureActivities.FirstOrDefault();
		public IPresenceActivityItem HighlightedPastActivity => PastActivities.LastOrDefault();
		public List<FuturePresenceActivityItemViewModel> FutureActivities { get; set; }
		public List<PastPresenceActivityItemViewModel> PastActivities { get; set; }
		/// <summary>
		/// Leaves out the highlighted future item by reference, so with three future items the
		/// texts of the second and third are returned.
		/// </summary>
		public List<string> ViewableFutureActivityText => FutureActivities
			.Where(al => al != HighlightedFutureActivity)
			.Select(x => x.StatusString)
			.ToList();
		/// <summary>
		/// On a tablet the highlighted past item is left out. On a phone every past item's text is
		/// kept.
		/// </summary>
		public List<string> ViewablePastActivityText => PastActivities
			.Where(al => (al != HighlightedPastActivity || !Services.Singleton.DeviceManager.Instance.IsTablet))
			.Select(x => x.StatusString).ToList();

		/// <summary>
		/// Creates a new image view model on each read. Its shade depends on IsPresence, so a child
		/// who counts as not present gets the shaded background.
		/// </summary>
		public ImageViewModel ProfilePicture
		{
			get
			{
				var imageViewModel = new ImageViewModel(_activityRemoteModel?.UniStudent);
				_iComeGoEmployeeDomainService.SetBackgroundShadeOnProfileImage(imageViewModel, !IsPresence);
				return imageViewModel;
			}
		}

		public long PresenceRegistrationId => _activityRemoteModel.PresenceRegistrationId;
		public string NameAndMetadataText => _activityRemoteModel.UniStudent.Name + " (" + _activityRemoteModel.UniStudent.Metadata + ")";
		public string Name => _activityRemoteModel.UniStudent.Name;
		public string Metadata => "(" + _activityRemoteModel.UniStudent.Metadata + ")";
		public string LocationSymbol => _activityRemoteModel.Location?.Symbol;
		public Enums.ComeGo.PresenceStatusEnum[] EditablePresenceStates => _activityRemoteModel.EditablePresenceStates;

		/// <summary>
		/// Maps the presence state to a translated label, and returns an empty string for any state
		/// not listed.
		/// </summary>
		public string StatusString
		{
			get
			{
				switch (_activityRemoteModel.PresenceState)
				{
					case Enums.ComeGo.PresenceStatusEnum.Present:
						return "ACTIVITY_LIST_STATUS_PRESENT".Translate();
					case Enums.ComeGo.PresenceStatusEnum.NotPresent:
						return "ACTIVITY_LIST_STATUS_NOT_PRESENT".Translate();
					case Enums.ComeGo.PresenceStatusEnum.Sick:
						return "ACTIVITY_LIST_STATUS_SICK".Translate();
					case Enums.ComeGo.PresenceStatusEnum.ReportedAbsence:
						return "ACTIVITY_LIST_STATUS_VACATION".Translate();
					case Enums.ComeGo.PresenceStatusEnum.Sleeping:
						return "ACTIVITY_LIST_STATUS_SLEEPING".Translate();
					case Enums.ComeGo.PresenceStatusEnum.FieldTrip:
						return "ACTIVITY_LIST_STATUS_FIELD_TRIP".Translate();
					case Enums.ComeGo.PresenceStatusEnum.SpareTimeActivity:
						return "ACTIVITY_LIST_STATUS_SPARE_TIME_ACTIVITY".Translate();
					case Enums.ComeGo.PresenceStatusEnum.PhysicalPlacement:
						// A physical placement shows the location's own name, and falls back to
						// the generic label when there is no location or no name.
						return _activityRemoteModel.Location?.Name ?? "ACTIVITY_LIST_STATUS_PHYSICAL_PLACEMENT".Translate();
					case Enums.ComeGo.PresenceStatusEnum.CheckedOut:
						return "ACTIVITY_LIST_STATUS_CHECKED_OUT".Translate();
					default:
						return string.Empty;
				}
			}
		}

		/// <summary>
		/// These are re-translated on every read because they are expression-bodied, so they follow
		/// any change in the active language.
		/// </summary>
		public static string ACCESS_CAN_BE_CHOSEN => "ACCESS_CAN_BE_CHOSEN".Translate();
		public static string ACCESS_CHOSEN => "ACCESS_CHOSEN".Translate();
		public static string ACCESS_PROFILE_PICTURE => "ACTIVITY_LIST_PROFILE_PICTURE_ACCESS".Translate();
		public static string ACCESS_PROFILE_PICTURE_HINT => "ACTIVITY_LIST_PROFILE_PICTURE_ACCESS_HINT".Translate();
		public static string ACCESS_NOTE => "ACTIVITY_LIST_NOTE_ACCESS".Translate();
		public static string ACCESS_NOTE_HINT => "ACTIVITY_LIST_NOTE_ACCESS_HINT".Translate();
		/// <summary>
		/// Bold tags are used because the comment dialog marks its text as HTML.
		/// </summary>
		public static string NOTE_FOR_SPARE_TIME_ACTIVITY => "<b>" + "ACTIVITY_LIST_NOTE_FOR_SPARE_TIME_ACTIVITY".Translate() + "</b>";

		/// <summary>
		/// Returns without showing anything when there is neither a comment nor a note.
		/// </summary>
		public async Task ShowCommentPopup()
		{
			if (!HasComment) return;

			await ServiceLocator.Current.GetInstance<Services.CrossPlatform.ICrossPlatformDialogService>()
			                     .Show(ConstructCommentDialog());
		}

		/// <summary>
		/// User text is HTML-encoded before it goes into a body flagged as HTML, so it appears
		/// literally. Blank lines separate the comment from the note. A whitespace-only comment or
		/// note passes HasComment but is left out here, which can leave the body empty.
		/// </summary>
		private ConfirmBoxTexts ConstructCommentDialog()
		{
			var sb = new StringBuilder();
			if (!string.IsNullOrWhiteSpace(_activityRemoteModel.Comment))
			{
				sb.Append(System.Net.WebUtility.HtmlEncode(_activityRemoteModel.Comment));
				sb.AppendLine();
				sb.AppendLine();
			}
			if (!string.IsNullOrWhiteSpace(_activityRemoteModel.Note))
			{
				sb.AppendLine(NOTE_FOR_SPARE_TIME_ACTIVITY);
				sb.Append(System.Net.WebUtility.HtmlEncode(_activityRemoteModel.Note));
				sb.AppendLine();
			}

			return new ConfirmBoxTexts
			{
				Title = "PRESENCE_COMMENT".Translate(),
				Description = HtmlUtils.FormatNewLine(sb.ToString()),
				IsHtmlText = true
			};
		}

		public bool HasComment => !string.IsNullOrEmpty(_activityRemoteModel.Comment) || !string.IsNullOrEmpty(_activityRemoteModel.Note);

		public bool IsSick => _activityRemoteModel.PresenceState == Enums.ComeGo.PresenceStatusEnum.Sick;
		public bool IsVacation => _activityRemoteModel.PresenceState == Enums.ComeGo.PresenceStatusEnum.ReportedAbsence;
		/// <summary>
		/// Anything the helper does not treat as not present counts as presence.
		/// </summary>
		public bool IsPresence => !PresenceStatusEnumHelpers.IsNotPresent(_activityRemoteModel.PresenceState);
		public long InstProfileId => _activityRemoteModel.UniStudent.Id;
		public Enums.ComeGo.PresenceStatusEnum PresenceState => _activityRemoteModel.PresenceState;

		public bool IsShown { get; set; }
		/// <summary>
		/// Flips the expansion flag with no other side effects.
		/// </summary>
		public void Toggle()
		{
			IsShown = !IsShown;
		}
	}
}
