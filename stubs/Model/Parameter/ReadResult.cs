// Stand-in for the host tool (not part of this project): only the members the help manager calls.
namespace Lanrovel.Model.Parameter
{
    /// <summary>
    /// The result of reading a parameter.
    /// </summary>
    public class ReadResult
    {
        /// <summary>
        /// Gets or sets whether the read failed.
        /// </summary>
        public bool HasError { get; set; }

        /// <summary>
        /// Gets or sets the value read.
        /// </summary>
        public ParameterValue ParameterValue { get; set; }
    }
}
