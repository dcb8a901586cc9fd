/*
 * Supplies the staff overview screen with a fixed list of four tabs, each titled with a
 * translated, upper-cased string that is built once in the constructor. The opening hours tab
 * reads its institution from the shared profile manager's selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaRa.Enums.ComeGo;
using TellaRa.Models.Institutions;
using TellaRa.Services.Singleton;
using I18NPortable;

namespace TellaRa.ViewModels.ComeGo
{	
	public class ComeGoStaffOverviewViewModel
	{
		public ComeGoStaffOverviewViewModel()
		{
			DisplayItems = new List<ComeGoStaffOverviewDisplayItem>()
			{
				new ComeGoStaffOverviewDisplayItem(ComeGoStaffTabEnum.ActivityList, "ACTIVITY_LIST_PAGE_TITLE".Translate().ToUpper()),
				new ComeGoStaffOverviewDisplayItem(ComeGoStaffTabEnum.WeekOverview, "COME_GO_EMPLOYEE_WEEK_OVERVIEW_TITLE".Translate().ToUpper()),
				new ComeGoStaffOverviewDisplayItem(ComeGoStaffTabEnum.VacationRegistrationOverview, "COME_GO_VACATION_REGISTRATION_OVERVIEW_TITLE".Translate().ToUpper()),
				new ComeGoStaffOverviewDisplayItem(ComeGoStaffTabEnum.OpeningHoursAndClosedDays, "COME_GO_OPENING_HOURS_AND_CLOSED_DAYS_TITLE".Translate().ToUpper())
			};
		}

		public List<ComeGoStaffOverviewDisplayItem> DisplayItems { get; }

		/// <summary>
		/// This is null when no institution is selected, because FirstOrDefault returns null and
		/// the ?. operator then returns null as well.
		/// </summary>
		public string GetInstitutionCodeForOpeningHoursAndClosedDays => ProfileManager.Instance.SelectedInstitutions.FirstOrDefault()?.InstitutionCode;
        
        /// <summary>
        /// Only the first selected institution is used; any others are ignored. This is null when
        /// none are selected.
        /// </summary>
        public Institution GetInstitutionForOpeningHoursAndClosedDays => ProfileManager.Instance.SelectedInstitutions.FirstOrDefault();

        
		
		public class ComeGoStaffOverviewDisplayItem
		{
			public ComeGoStaffOverviewDisplayItem(ComeGoStaffTabEnum type, string text)
			{
				Type = type;
				Text = text;
			}

			public string Text { get; private set; }
			public ComeGoStaffTabEnum Type { get; private set; }
		}
	}
}
