/*
 * Exposes the static ErrorManager's exception helpers through an instance implementing
 * IErrorService, so callers can receive error handling as a dependency. Each member passes its
 * arguments unchanged to the ErrorManager member of the same name and returns its result, so all
 * behaviour and state live in ErrorManager.
 */
using System;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Instance wrapper over the static ErrorManager for building and classifying exceptions.
    /// </summary>
    public class ErrorService : IErrorService
    {
        /// <summary>
        /// Built with nameof, so the string follows the class name if it is renamed.
        /// </summary>
        public string ServiceName => nameof(ErrorService);

        public T AsException<T>(Exception exception, params string[] messages) where T : Exception
        {
            return ErrorManager.AsException<T>(exception, messages);
        }

        public string BuildErrorDetails(Exception exception)
        {
            return ErrorManager.BuildErrorDetails(exception);
        }

        public string GetErrorReportContent(string content, bool includeDiagnostic, string details = null)
        {
            return ErrorManager.GetErrorReportContent(content, includeDiagnostic, details);
        }

        /// <summary>
        /// With showPrompt left at its default of true, the prompt flag sent to ErrorManager is on.
        /// </summary>
        public bool HandleError(Exception exception, bool showPrompt = true)
        {
            return ErrorManager.HandleError(exception, showPrompt);
        }

        public bool IsException<T>(Exception exception, params string[] messages) where T : Exception
        {
            return ErrorManager.IsException<T>(exception, messages);
        }

        public bool IsSqlConnectionTypeException(Exception exception)
        {
            return ErrorManager.IsSqlConnectionTypeException(exception);
        }

        /// <summary>
        /// Two overloads with params arrays: this one matches on message text, the next one on
        /// numeric error codes.
        /// </summary>
        public bool IsSQLException(Exception exception, params string[] messages)
        {
            return ErrorManager.IsSQLException(exception, messages);
        }

        /// <summary>
        /// A call passing only the exception matches both params overloads and will not compile, so
        /// callers supply at least one message or code.
        /// </summary>
        public bool IsSQLException(Exception exception, params int[] errorCodes)
        {
            return ErrorManager.IsSQLException(exception, errorCodes);
        }
    }
}
