/*
 * Request body for presence schedules. The constructor stores the profile ids to filter on and
 * formats both dates as yyyy-MM-dd, so any time of day is dropped.
 */
using System;
using System.Collections.Generic;

namespace TellaRa.Models.ComeGo
{
	public class PresenceSchedulesRequestModel
	{
		public PresenceSchedulesRequestModel(List<long> instProfileIds, DateTime fromDate, DateTime toDate)
		{
			FilterInstitutionProfileIds = instProfileIds;
			FromDate = fromDate.ToString("yyyy-MM-dd");
			ToDate = toDate.ToString("yyyy-MM-dd");
		}

		public List<long> FilterInstitutionProfileIds { get; set; }
		public string FromDate { get; set; }
		public string ToDate { get; set; }
	}
}
