using TellaRa.ViewModels.ComeGo.PresenceDataViewModels;
using System;
using System.Collections.Generic;

namespace TellaRa.DTOs.ComeGo
{
    /// <summary>
    /// Week presence templates for the children, together with the server's current date.
    /// </summary>
    public class GetDayTemplateResultModel
    {
        /// <summary>
        /// Current date
        /// 10/04/2022 08:20:17,566
        /// </summary>
        /// <value>The current date.</value>
        public DateTime CurrentDate { get; set; }

        /// <summary>
        /// Children presence info 
        /// </summary>
        /// <value>The presence week templates.</value>
        public List<ChildComeGoInfoViewModel> PresenceWeekTemplates { get; set; }

    }
}
