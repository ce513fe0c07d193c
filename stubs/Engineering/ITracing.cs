// Stand-in for the host tool (not part of this project): only the members the help manager calls.
using System;

namespace Lanrovel.Engineering
{
    /// <summary>
    /// Trace output of one source.
    /// </summary>
    public interface ITracing
    {
        /// <summary>
        /// Traces the entry of a method with its arguments.
        /// </summary>
        void EnterMethod(params object[] arguments);

        /// <summary>
        /// Traces an information.
        /// </summary>
        void Info(string message);

        /// <summary>
        /// Traces a debug message.
        /// </summary>
        void Debug(string message);

        /// <summary>
        /// Traces an error.
        /// </summary>
        void Error(string message);

        /// <summary>
        /// Traces an error with its exception.
        /// </summary>
        void Error(string message, Exception exception);

        /// <summary>
        /// Traces an exception.
        /// </summary>
        void Exception(Exception exception);

        /// <summary>
        /// Traces an exception with a message.
        /// </summary>
        void Exception(string message, Exception exception);
    }
}
