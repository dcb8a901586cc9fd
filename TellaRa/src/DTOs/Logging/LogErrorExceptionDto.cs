/*
 * Flattens an exception into strings: its type name, message and stack trace. The same three are
 * recorded for the first inner exception only, and deeper inner exceptions are not kept.
 */
using System;

namespace TellaRa.DTOs.Logging
{
    public class LogErrorExceptionDto
    {
        public string Type { get; set; }
        public string Message { get; set; }
        public string Stacktrace { get; set; }
        public string InnerExceptionType { get; set; }
        public string InnerExceptionMessage { get; set; }
        public string InnerExceptionStacktrace { get; set; }

        public LogErrorExceptionDto()
        {
        }

        public LogErrorExceptionDto(Exception e)
        {
            Type = e.GetType().Name;
            Message = e.Message;
            Stacktrace = e.StackTrace;

            if (e.InnerException != null)
            {
                // If reading the inner exception throws, the inner fields describe that new
                // failure instead, so construction does not fail on them.
                try
                {
                    InnerExceptionType = e.InnerException.GetType().Name;
                    InnerExceptionMessage = e.InnerException.Message;
                    InnerExceptionStacktrace = e.InnerException.StackTrace;
                }
                catch (Exception ex)
                {
                    InnerExceptionType = ex.GetType().Name;
                    InnerExceptionMessage = ex.Message;
                    InnerExceptionStacktrace = ex.StackTrace;
                }
            }
        }
    }
}
