/*
 * Exceptions, service errors and plain messages are each packed into a
 * LogErrorAdditionalParameterDto and handed to the SQLite logging manager, which is resolved from
 * the service locator on every call. The two event handlers, for unobserved task exceptions and
 * for unhandled app-domain exceptions, both end up in LogExceptionForReport with a fixed message
 * and level. The logging methods return without waiting for the insert to finish. If the logging
 * manager cannot be resolved, nothing is recorded and no error surfaces to the caller.
 */
using TellaRa.DTOs.Logging;
using TellaRa.Enums;
using TellaRa.Models.Web;
using TellaRa.SQLiteData.Managers;
using CommonServiceLocator;
using System;
using System.Threading.Tasks;

namespace TellaRa.Utils
{
	public static class LogUtils
	{
		public static void LogExceptionForReport(this Exception e, string message, LogLevel logLevel = LogLevel.Error, string extraInfo = null, object customObject = null, string apiTransactionTrace = null)
		{
			if (e == null) return;

			LogErrorExceptionDto exceptionDto = new LogErrorExceptionDto(e);

			LogErrorAdditionalParameterDto param = new LogErrorAdditionalParameterDto
			{
				Exception = exceptionDto,
				LogLevel = logLevel,
				Message = message,
				AdditionalInfo = extraInfo,
				AdditionalInfoObj = customObject,
				ApiTransactionTrace = apiTransactionTrace
			};

			ISQLiteLoggingManager logger = GetLoggingManager();
			// The insert task is started but not awaited, so the caller returns at once and a
			// failed insert is not seen here; the null check covers a locator that could not
			// supply the manager.
			logger?.InsertNewLogItem(param, true).ConfigureAwait(false);
		}

		public static void LogServiceErrorForReport(AulaServiceResponse responseToLog, LogLevel logLevel, string additionalInfo)
		{
			if (responseToLog == null) return;

			LogErrorAdditionalParameterDto param = new LogErrorAdditionalParameterDto(responseToLog, logLevel, additionalInfo);

			ISQLiteLoggingManager logger = GetLoggingManager();
			logger?.InsertNewLogItem(param, true).ConfigureAwait(false);
		}

		public static void LogMessageForReport(string message, LogLevel logLevel = LogLevel.Info, string additionalInfo = null, object customObject = null)
		{
			LogErrorAdditionalParameterDto param = new LogErrorAdditionalParameterDto()
			{
				LogLevel = logLevel,
				Message = message,
				AdditionalInfo = additionalInfo,
				AdditionalInfoObj = customObject
			};

			ISQLiteLoggingManager logger = GetLoggingManager();
			logger?.InsertNewLogItem(param, true).ConfigureAwait(false);
		}

		/// <summary>
		/// Any exception from the service locator, such as when it is not yet set up or has no
		/// registration, is swallowed and yields null, so the calling logging method then records
		/// nothing.
		/// </summary>
		private static ISQLiteLoggingManager GetLoggingManager()
		{
			try
			{
				return ServiceLocator.Current.GetInstance<ISQLiteLoggingManager>();
			}
			catch
			{
				return null;
			}
		}

		

		public static void TaskSchedulerOnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
		{
			if (e?.Exception != null)
			{
				// The exception is unwrapped to its deepest InnerException; if that is a
				// cancellation, the event is dropped, so an AggregateException wrapping a
				// TaskCanceledException is not logged.
				if (GetInnerMostExceptionRecursion(e.Exception) is OperationCanceledException)
				{
					//TaskCancelled exceptions should not be reported, we don't care about them.
					//They can be caused by ListView virtualization for example
					return;
				}

				string message = "LogUtils.TaskSchedulerOnUnobservedTaskException: Native unobserved exception - not crashing";
				LogExceptionForReport(e.Exception, message, LogLevel.Warning);
			}
		}

		private static Exception GetInnerMostExceptionRecursion(Exception exception)
		{
			if (exception.InnerException != null)
			{
				return GetInnerMostExceptionRecursion(exception.InnerException);
			}
			else
			{
				return exception;
			}
		}

		public static void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			if (e?.ExceptionObject is Exception exception)
			{
				string message = "LogUtils.CurrentDomainOnUnhandledException: " + (e.IsTerminating ? "Native unhandled crash" : "Native unhandled exception - not crashing");
				// A terminating exception is logged as Critical, any other as Error.
				LogLevel logLevel = e.IsTerminating ? LogLevel.Critical : LogLevel.Error;
				LogExceptionForReport(exception, message, logLevel);
			}
		}

		public static void Warn(string message, string additionalInfo = null, object additionalInfoObj = null)
		{
			LogMessageForReport(message, LogLevel.Warning, additionalInfo, additionalInfoObj);
		}

		public static void Debug(string message, string additionalInfo = null)
		{
		}

		public static void LogInfo(string message)
		{
			LogMessageForReport(message, LogLevel.Info);
		}
	}
}
