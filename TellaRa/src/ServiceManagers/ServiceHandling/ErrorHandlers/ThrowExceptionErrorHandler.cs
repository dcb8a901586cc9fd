/*
 * Turns a matching response into an exception. The caller supplies one delegate that decides
 * responsibility and another that builds the exception, which Handle throws instead of showing a
 * dialog; nothing is logged to the backend.
 */
using System;
using System.Threading.Tasks;
using TellaRa.Models.Web;

namespace TellaRa.ServiceManagers.ServiceHandling.ErrorHandlers
{
    public class ThrowExceptionErrorHandler : BaseErrorHandler
    {
        /// <summary>
        /// Both delegates are stored as given and invoked on each call with the same response
        /// object.
        /// </summary>
        private readonly Func<AulaServiceResponse, bool> _shouldHandleDelegate;
        private readonly Func<AulaServiceResponse, Exception> _throwExceptionDelegate;

        public ThrowExceptionErrorHandler(Func<AulaServiceResponse, bool> shouldHandleDelegate, Func<AulaServiceResponse, Exception> throwExceptionDelegate)
        {
            _shouldHandleDelegate = shouldHandleDelegate;
            _throwExceptionDelegate = throwExceptionDelegate;
        }

        public override bool IsResponsible<T>(AulaServiceResponse<T> serviceResponse)
        {
            return _shouldHandleDelegate.Invoke(serviceResponse);
        }

        public override bool ShouldLogToBackend()
        {
            return false;
        }

        public override Task Handle(AulaServiceResponse serviceResponse)
        {
            // Because the method is not async, the exception is thrown synchronously to the caller
            // of Handle rather than returned in a faulted task, and the base dialog and debug
            // print never run.
            throw _throwExceptionDelegate.Invoke(serviceResponse);
        }
    }
}
