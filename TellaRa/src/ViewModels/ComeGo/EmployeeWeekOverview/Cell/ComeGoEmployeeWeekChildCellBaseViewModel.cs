/*
 * Shared base for one child's row in the employee week overview. The constructor copies name,
 * metadata and picture from the activity DTO and parses the presence type from the first activity.
 * It then shades the profile image through the domain service and fills ContentText according to
 * that type. Phone and tablet subclasses supply click handling and the text for present days
 * through the abstract members.
 */
using TellaRa.DomainService.ComeGo;
using TellaRa.DTOs.ComeGo.EmployeeWeekOverview;
using System;
using System.Linq;
using TellaRa.Enums.ComeGo.EmployeeWeekOverview;
using TellaRa.Services.Singleton;
using I18NPortable;

namespace TellaRa.ViewModels.ComeGo.EmployeeWeekOverview.Cell
{
    public abstract class ComeGoEmployeeWeekChildCellBaseViewModel
    {
        /// <summary>
        /// Expression-bodied, so each read translates the key again and follows the current
        /// language.
        /// </summary>
        public static string CONTENT_SICK => "COME_GO_WEEKLY_OVERVIEW_CONTENT_SICK".Translate();
        public static string CONTENT_VACATION => "COME_GO_WEEKLY_OVERVIEW_VACATION".Translate();
        public static string ARRIVE_PAST_TENSE => "COME_GO_WEEKLY_OVERVIEW_ARRIVE_PAST_TENSE".Translate();
        public static string ARRIVE_PRESENT_TENSE => "COME_GO_WEEKLY_OVERVIEW_ARRIVE_PRESENT_TENSE".Translate();
        public static string DEPARTURE_PAST_TENSE => "COME_GO_WEEKLY_OVERVIEW_DEPARTURE_PAST_TENSE".Translate();
        public static string DEPARTURE_NO_CHECK_OUT => "COME_GO_WEEKLY_OVERVIEW_DEPARTURE_NO_CHECK_OUT".Translate();
        public static string DEPARTURE_PRESENT_TENSE => "COME_GO_WEEKLY_OVERVIEW_DEPARTURE_PRESENT_TENSE".Translate();
        public string NameText;
        public string MetadataText;
        public ImageViewModel ProfilePicture;
        protected IComeGoEmployeeDashboardWeekOverviewDomainService _enployeeDashboardDomainService;
        public ComeGoEmployeeWeekOverviewPresenceTypeEnum Type;

        public string ContentText { get; set; }
        public EmployeeWeekOverviewChildActivitiesDto ActivityDto { get; set; }
        public bool IsClickable => true;

        private bool _isTablet => DeviceManager.Instance.IsTablet;

        public ComeGoEmployeeWeekChildCellBaseViewModel(
            EmployeeWeekOverviewChildActivitiesDto childActivityDto,
            IComeGoEmployeeDashboardWeekOverviewDomainService employeeDashboardDomainService
        )
        {
            _enployeeDashboardDomainService = employeeDashboardDomainService;
            ActivityDto = childActivityDto;
            NameText = childActivityDto.Child.Name;
            MetadataText = childActivityDto.Child.Metadata;
            // Parses the first activity's Type case-insensitively; an empty Activities list throws
            // from First, and a string that names no enum member makes Enum.Parse throw.
            Type = (ComeGoEmployeeWeekOverviewPresenceTypeEnum)Enum.Parse(typeof(ComeGoEmployeeWeekOverviewPresenceTypeEnum), childActivityDto.Activities.First().Type, true);
            ProfilePicture = new ImageViewModel(childActivityDto.Child);
            // On tablets the image is shaded only when every activity parses to a type other than
            // None; on phones it is always shaded. Both paths pass false as the gray check's
            // second argument.
            if (_isTablet)
            {
                bool shouldNotSetImageBackgroundShadow = childActivityDto.Activities.All(x => ConvertTypeToEnum(x.Type) != ComeGoEmployeeWeekOverviewPresenceTypeEnum.None);
                if (shouldNotSetImageBackgroundShadow)
                    _enployeeDashboardDomainService.SetBackgroundShadeOnProfileImage(ProfilePicture, _enployeeDashboardDomainService.CheckIfCellShouldBeGray(Type, false));

            }
            else
            {
                _enployeeDashboardDomainService.SetBackgroundShadeOnProfileImage(ProfilePicture, _enployeeDashboardDomainService.CheckIfCellShouldBeGray(Type, false));
            }
            
            // Present calls the abstract overload, which runs the subclass override before the
            // subclass constructor body. That override can rely on ActivityDto and the other base
            // fields set above, but not on fields the subclass constructor sets. Any type not
            // listed leaves ContentText null.
            switch (Type)
            {
                case ComeGoEmployeeWeekOverviewPresenceTypeEnum.Present:
                    SetContentString(childActivityDto.Activities.First().presenceDetails);
                    break;
                case ComeGoEmployeeWeekOverviewPresenceTypeEnum.Vacation:
                    SetContentString(childActivityDto.Activities.First().vacationDetails);
                    break;
                case ComeGoEmployeeWeekOverviewPresenceTypeEnum.Sick:
                    SetContentString();
                    break;
                case ComeGoEmployeeWeekOverviewPresenceTypeEnum.None:
                    ContentText = string.Empty;
                    break;
            }
        }

        ComeGoEmployeeWeekOverviewPresenceTypeEnum ConvertTypeToEnum(string type)
            => (ComeGoEmployeeWeekOverviewPresenceTypeEnum) Enum.Parse(typeof(ComeGoEmployeeWeekOverviewPresenceTypeEnum), type, true);

        public abstract void PresenceLabelClicked(DateTime date);
        public abstract void CellClicked(DateTime date, EmployeeWeekOverviewChildActivitiesDto activity, int selectedIndex);
        public abstract void SetContentString(ComeGoEmployeeWeekOverviewPresenceDetailsDto presentDto);

        /// <summary>
        /// The vacation details are not read, so every vacation gets the same translated text.
        /// </summary>
        public void SetContentString(ComeGoEmployeeWeekOverviewVacationDetailsDto vacationDto)
            => ContentText = CONTENT_VACATION;
        public void SetContentString()
            => ContentText = CONTENT_SICK;
    }
}
