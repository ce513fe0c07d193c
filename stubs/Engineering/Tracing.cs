// Stand-in for the host tool (not part of this project): only the members the help manager calls.
using System;
using System.Linq;

namespace Lanrovel.Engineering
{
    /// <summary>
    /// Writes one line a trace to standard error, with level and source.
    /// </summary>
    internal class Tracing : ITracing
    {
        /// <summary>
        /// The name of the traced source.
        /// </summary>
        private readonly string source;

        /// <summary>
        /// Creates the tracing of a source type.
        /// </summary>
        public Tracing(Type sourceType)
        {
            this.source = sourceType.Name;
        }

        public void EnterMethod(params object[] arguments)
        {
            this.Write("Enter", string.Join(", ", arguments.Select(argument => Convert.ToString(argument))));
        }

        public void Info(string message)
        {
            this.Write("Info", message);
        }

        public void Debug(string message)
        {
            this.Write("Debug", message);
        }

        public void Error(string message)
        {
            this.Write("Error", message);
        }

        public void Error(string message, Exception exception)
        {
            this.Write("Error", message + " " + exception);
        }

        public void Exception(Exception exception)
        {
            this.Write("Exception", exception.ToString());
        }

        public void Exception(string message, Exception exception)
        {
            this.Write("Exception", message + " " + exception);
        }

        /// <summary>
        /// Writes one trace line.
        /// </summary>
        private void Write(string level, string message)
        {
            Console.Error.WriteLine("[{0}] {1}: {2}", level, this.source, message);
        }
    }
}
