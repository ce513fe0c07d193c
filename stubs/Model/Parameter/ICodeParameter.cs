// Stand-in for the host tool (not part of this project): only the members the help manager calls.
namespace Lanrovel.Model.Parameter
{
    /// <summary>
    /// A parameter addressed by code and subcode.
    /// </summary>
    public interface ICodeParameter : IParameter
    {
        /// <summary>
        /// Gets the code.
        /// </summary>
        int Code { get; }

        /// <summary>
        /// Gets the subcode.
        /// </summary>
        int SubCode { get; }
    }
}
