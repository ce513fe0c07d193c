// Stand-in for the host tool (not part of this project): a plain working implementation for the example and the tests.
using Lanrovel.Model.Parameter;

namespace Lanrovel.Stubs
{
    /// <summary>
    /// An index parameter of the in-memory device model.
    /// </summary>
    public class IndexParameter : IIndexParameter
    {
        /// <summary>
        /// Creates the parameter.
        /// </summary>
        public IndexParameter(int index, int subIndex, string tId)
        {
            this.Index = index;
            this.SubIndex = subIndex;
            this.TId = tId;
        }

        public int Index { get; }

        public int SubIndex { get; }

        public string TId { get; }
    }
}
