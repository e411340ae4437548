using System;
using System.Diagnostics;

namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// An expected failure of a Noah call (validation, state); callers pass it on unchanged.
    /// </summary>
    [Serializable]
    public class NoahNormalException : Exception
    {
        public NoahNormalException() { }
        public NoahNormalException(string message) : base(message) { }
        public NoahNormalException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>
    /// An unexpected failure inside an Actions method, tagged with the method's name.
    /// </summary>
    [Serializable]
    public class ActionsNonGenerateException : Exception
    {
        public ActionsNonGenerateException(string methodName, Exception inner)
            : base(methodName + ": " + (inner == null ? string.Empty : inner.Message), inner)
        {
            MethodName = methodName;
        }

        public string MethodName { get; private set; }

        /// <summary>
        /// Writes the failure to the trace and returns this exception for throwing.
        /// </summary>
        internal Exception Intercept()
        {
            Trace.WriteLine(Message, "BusinessAPI");
            return this;
        }
    }

    /// <summary>
    /// The Noah client gave no data: it is not running or not reachable.
    /// </summary>
    [Serializable]
    public class NoahIsDownException : Exception
    {
        public NoahIsDownException(string message) : base(message) { }
    }

    /// <summary>
    /// Prepares an exception to cross the API's public interface.
    /// </summary>
    internal static class InterfaceExceptionHelper
    {
        internal static Exception Wrapper(Exception exception)
        {
            return exception;
        }
    }

    /// <summary>
    /// Throws the exceptions of the domain classes.
    /// </summary>
    internal static class ExceptionHandler
    {
        internal static void ThrowException(Exception exception)
        {
            throw exception;
        }
    }
}
