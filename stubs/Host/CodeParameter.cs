// Stand-in for the host tool (not part of this project): a plain working implementation for the example and the tests.
using Lanrovel.Model.Parameter;

namespace Lanrovel.Stubs
{
    /// <summary>
    /// A code parameter of the in-memory device model.
    /// </summary>
    public class CodeParameter : ICodeParameter
    {
        /// <summary>
        /// Creates the parameter.
        /// </summary>
        public CodeParameter(int code, int subCode)
        {
            this.Code = code;
            this.SubCode = subCode;
        }

        public int Code { get; }

        public int SubCode { get; }
    }
}
