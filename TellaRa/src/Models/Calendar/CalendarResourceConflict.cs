/*
 * Turns a failed service response into the ids of resources that could not be booked. Only an
 * unsuccessful response with HTTP status 409 (Conflict) is parsed. Any other response yields null,
 * so callers can read null as "no resource conflict".
 */
using System;
using TellaRa.Enums;
using TellaRa.Models.Web;
using TellaRa.Utils;
using Newtonsoft.Json;

namespace TellaRa.Models.Calendar
{
    public class CalendarResourceConflict
    {
        public long[] UnavailableResourceIds { get; set; }

        public static CalendarResourceConflict Create(AulaServiceResponse aulaServiceResponse)
        {
            if (aulaServiceResponse.Success)
            {
                return null;
            }

            if (aulaServiceResponse.Status.HttpCode != 409)
            {
                return null;
            }

            AulaErrorResponseWrapper<CalendarResourceConflict> errorWrapper = null;

            try
            {
                // The body is read as an error wrapper. A malformed body is logged together with
                // the raw body and gives null instead of an exception.
                errorWrapper = JsonConvert.DeserializeObject<AulaErrorResponseWrapper<CalendarResourceConflict>>(aulaServiceResponse.ResultBody);
            }
            catch (Exception exception)
            {
                exception.LogExceptionForReport("Error when deserializing CalendarResourceConflictResponseErrorWrapper", LogLevel.Error, aulaServiceResponse.ResultBody);
                return null;
            }

            return errorWrapper?.Status?.ErrorInformation;
        }
    }
}
