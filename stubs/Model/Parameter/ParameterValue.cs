// Stand-in for the host tool (not part of this project): only the members the help manager calls.
namespace Lanrovel.Model.Parameter
{
    /// <summary>
    /// The value of a parameter.
    /// </summary>
    public class ParameterValue
    {
        /// <summary>
        /// Gets or sets the value as display text.
        /// </summary>
        public string ValueText { get; set; }
    }
}
