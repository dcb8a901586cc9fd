/*
 * Two exception types; the maintenance one also carries a settable redirect Uri.
 */
using System;

namespace TellaRa.ServiceManagers.ServiceHandling.ErrorHandlers.CustomExceptions
{
    public class AulaIsDownException : Exception { }
    public class AulaMaintenanceException : Exception
    {
        public Uri RedirectUrl { get; set; }
    }
}
