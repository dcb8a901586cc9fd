/*
 * Base for the handlers that turn a failed service response into something shown to the user. A
 * subclass decides whether it is responsible for a response and whether that response should be
 * logged to the backend. The base builds the dialog title and message from overridable texts and
 * flags, shows the dialog through the cross-platform dialog service, and then prints debug
 * details. GetMessage and GetTitle test the same cases in the same order, so in the base the title
 * and message always come from the same case.
 */
using System;
using System.Threading.Tasks;
using TellaRa.Configuration;
using TellaRa.DTOs.Logging;
using TellaRa.Enums;
using TellaRa.Exceptions;
using TellaRa.Extensions;
using TellaRa.Models.Web;
using CommonServiceLocator;
using I18NPortable;

namespace TellaRa.ServiceManagers.ServiceHandling.ErrorHandlers
{
    public abstract class BaseErrorHandler : IServiceHandler
    {
        #region Virtual Properties

        protected virtual string FriendlyErrorTitle { get; }

        protected virtual string FriendlyErrorMessage { get; }
        protected virtual string OkString => "CONFIRMBOX_OK_BTN".Translate().ToUpper();
        protected virtual string CancelString => "CONFIRMBOX_CANCEL_BTN".Translate();

        protected virtual string UserFriendlyMessageShowCode =>
            "MOBILE_ERROR_SHOW_STAFF_ERROR_CODE".Translate();

        #endregion

        #region Must override Abstract

        public abstract bool IsResponsible<T>(AulaServiceResponse<T> serviceResponse);

        public abstract bool ShouldLogToBackend();

        #endregion

        /// <summary>
        /// On by default, which appends the staff error code line to friendly messages; several
        /// subclasses turn it off.
        /// </summary>
        protected virtual bool ShowContactMessage { get; } = true;

        protected virtual bool AlwaysShowFriendlyMessage => false;

        /// <summary>
        /// True only in Staging, when a response is given and the subclass has not set
        /// AlwaysShowFriendlyMessage. Handlers that set that flag therefore never show debug text.
        /// </summary>
        protected bool ShouldShowDebugWarning(AulaServiceResponse serviceResponse) =>
            !AlwaysShowFriendlyMessage && (Conf.Environment == AulaEnv.Staging && serviceResponse != null);

        /// <summary>
        /// Chooses the text in priority order. A server-presented message wins; otherwise Staging
        /// gets the full debug log line; otherwise the friendly message is used. With
        /// ShowContactMessage on, a blank line, the staff code prompt and the ErrorVersionString
        /// code are appended, for example a code like "C500-V" followed by the API version, "-S"
        /// and the URL code.
        /// </summary>
        protected virtual string GetMessage(AulaServiceResponse serviceResponse = null)
        {
            if (!string.IsNullOrWhiteSpace(serviceResponse.Status?.PresentedMessage))
            {
                return serviceResponse.Status.PresentedMessage;
            }

            if (ShouldShowDebugWarning(serviceResponse))
            {
                return DebugErrorUtils.BuildLogMessage(serviceResponse);
            }

            return FriendlyErrorMessage + (ShowContactMessage
                       ? "\n\n" + UserFriendlyMessageShowCode + " " + DebugErrorUtils.ErrorVersionString(serviceResponse)
                       : string.Empty);
        }

        /// <summary>
        /// Follows the same order as GetMessage: "ADVARSEL" for a server-presented message, "DEBUG"
        /// for the Staging debug text, and otherwise the friendly title.
        /// </summary>
        protected virtual string GetTitle(AulaServiceResponse serviceResponse = null)
        {
            if (!string.IsNullOrWhiteSpace(serviceResponse.Status?.PresentedMessage))
            {
                return "ADVARSEL";
            }

            if (ShouldShowDebugWarning(serviceResponse))
            {
                return "DEBUG";
            }

            return FriendlyErrorTitle;
        }

        /// <summary>
        /// Prints the debug details only after the awaited dialog call has completed.
        /// </summary>
        public virtual async  Task Handle(AulaServiceResponse serviceResponse)
        {
            await ShowDialog(serviceResponse);
            DebugErrorUtils.PrintErrorMessage(serviceResponse);
        }

        public async Task ShowDialog(AulaServiceResponse serviceResponse = null)
        {
            var message = GetMessage(serviceResponse);
            var title = GetTitle(serviceResponse);
            var okString = OkString;

            // A cancelled task shows no dialog, although the message and title are still computed
            // above.
            if (!(serviceResponse.Status.Exception is System.Threading.Tasks.TaskCanceledException))
            {
                await ServiceLocator.Current.GetInstance<TellaRa.Services.CrossPlatform.ICrossPlatformDialogService>().Show(title, message, okString, null, false);
            }
        }
        /// <summary>
        /// Default log entry at Error level with an empty message; UnauthorizedErrorHandler and
        /// UserDeactivatedErrorHandler override it to lower the level and set a message.
        /// </summary>
        public virtual LogErrorAdditionalParameterDto GetLogErrorDto(AulaServiceResponse serviceResponse)
        {
            return new LogErrorAdditionalParameterDto(serviceResponse, LogLevel.Error, string.Empty);
        }
    }
}
