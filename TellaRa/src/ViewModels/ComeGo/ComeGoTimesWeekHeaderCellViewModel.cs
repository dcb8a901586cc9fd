/*
 * Builds the labels for one week header: "WEEK n" and the months that the Monday to Friday span of
 * that ISO week falls in.
 */
using System;
using TellaRa.Locales;
using TellaRa.Utils;

namespace TellaRa.ViewModels.ComeGo
{	
	public class ComeGoTimesWeekHeaderCellViewModel
	{
		public string WeekLabel;
		public string MonthLabel;

		public ComeGoTimesWeekHeaderCellViewModel(int weekNumber)
		{
			var monday = ParentsComeGoViewModel.GetMondayOfISO8601Week(weekNumber, null);
			var friday = monday.AddDays(4);
			
			var monthText = "";
			// When the span crosses a month boundary, for example Monday in one month and Friday
			// in the next, both month names are joined with "/".
			if (friday.Month == monday.Month) { monthText = DateUtils.MonthInStringFormat(friday).ToUpper(); }
			else { monthText = DateUtils.MonthInStringFormat(monday).ToUpper() + "/" + DateUtils.MonthInStringFormat(friday).ToUpper(); }

			MonthLabel = monthText;
			
			WeekLabel = ParentsComeGoViewModel.TEXT_GENERIC_WEEK.ToUpper() + " " + weekNumber.ToString();
		}
		
	}
}
