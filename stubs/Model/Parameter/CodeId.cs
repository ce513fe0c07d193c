// Stand-in for the host tool (not part of this project): only the members the help manager calls.
namespace Lanrovel.Model.Parameter
{
    /// <summary>
    /// The code and subcode of a code parameter.
    /// </summary>
    public class CodeId
    {
        /// <summary>
        /// Creates the id.
        /// </summary>
        public CodeId(int code, int subCode)
        {
            this.Code = code;
            this.SubCode = subCode;
        }

        /// <summary>
        /// Gets the code.
        /// </summary>
        public int Code { get; }

        /// <summary>
        /// Gets the subcode.
        /// </summary>
        public int SubCode { get; }
    }
}
