/*
 * Wraps a TimePeriod value as a selectable option with a translated label, and maps between
 * periods and date ranges in both directions. GetEndDateTime adds the period to a start date. The
 * static GetTimePeriodFromStartAndEndTime does the reverse by testing each period's offset for an
 * exact match. Equality depends on Period alone.
 */
using System;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Enums;
using TellaRa.Utils;
using I18NPortable; // Translation extensions

namespace TellaRa.ViewModels
{
	public class CommonTimePeriodViewModel : SelectionControl, IEquatable<CommonTimePeriodViewModel>
	{
		public CommonTimePeriodViewModel(TimePeriod period)
		{
			this.Period = period;
		}

		public TimePeriod Period { get; }

		public override string Text
		{
			get
			{
				// Any enum value without a case here shows an empty label.
				var text = this.Period switch
				{
					TimePeriod.None => "SELECT_PERIOD".Translate(),
					TimePeriod.TwoWeeks => "TWO_WEEKS".Translate(),
					TimePeriod.OneMonth => "ONE_MONTH".Translate(),
					TimePeriod.ThreeMonths => "THREE_MONTHS".Translate(),
					TimePeriod.SixMonths => "SIX_MONTHS".Translate(),
					TimePeriod.OneYear => "ONE_YEAR".Translate(),
					_ => string.Empty
				};

				return text;
			}
		}

		public bool Equals(CommonTimePeriodViewModel other) => 
			other != null && this.Period == other.Period;

		public override bool Equals(object obj) => 
			obj is CommonTimePeriodViewModel time && Equals(time);

		/// <summary>
		/// A null start yields null for every period. None or any unlisted period returns the start
		/// unchanged, so TwoWeeks adds 14 days while None gives back the same value.
		/// </summary>
		public DateTime? GetEndDateTime(DateTime? startDateTime) => this.Period switch
		{
			TimePeriod.TwoWeeks => startDateTime.HasValue ? startDateTime.Value.AddDays(14) : null,
			TimePeriod.OneMonth => startDateTime.HasValue ? startDateTime.Value.AddMonths(1) : null,
			TimePeriod.ThreeMonths => startDateTime.HasValue ? startDateTime.Value.AddMonths(3) : null,
			TimePeriod.SixMonths => startDateTime.HasValue ? startDateTime.Value.AddMonths(6) : null,
			TimePeriod.OneYear => startDateTime.HasValue ? startDateTime.Value.AddYears(1) : null,
			_ => startDateTime
		};

		public static CommonTimePeriodViewModel GetTimePeriodFromStartAndEndTime(DateTime startDateTime, DateTime endDateTime)
		{
			// Both ends pass through DateUtils.GetDateOnly, so the exact equality checks below
			// compare normalized values rather than raw timestamps.
			startDateTime = DateUtils.GetDateOnly(startDateTime, true);
			endDateTime = DateUtils.GetDateOnly(endDateTime, true);
			
			// Checks run from the shortest period to the longest and the first exact match wins. A
			// range that matches none of them, including a reversed range, becomes None.
			if (startDateTime.AddDays(14) == endDateTime)
				return new CommonTimePeriodViewModel(TimePeriod.TwoWeeks);
			
			if (startDateTime.AddMonths(1) == endDateTime)
				return new CommonTimePeriodViewModel(TimePeriod.OneMonth);
			
			if (startDateTime.AddMonths(3) == endDateTime)
				return new CommonTimePeriodViewModel(TimePeriod.ThreeMonths);
			
			if (startDateTime.AddMonths(6) == endDateTime)
				return new CommonTimePeriodViewModel(TimePeriod.SixMonths);
			
			if (startDateTime.AddYears(1) == endDateTime)
				return new CommonTimePeriodViewModel(TimePeriod.OneYear);

			return new CommonTimePeriodViewModel(TimePeriod.None);
		}
	}
}
