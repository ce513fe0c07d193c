// Stand-in for the host tool (not part of this project): only the members the help manager calls.
namespace Lanrovel.Model.Parameter
{
    /// <summary>
    /// A parameter addressed by index and subindex.
    /// </summary>
    public interface IIndexParameter : IParameter
    {
        /// <summary>
        /// Gets the index.
        /// </summary>
        int Index { get; }

        /// <summary>
        /// Gets the subindex.
        /// </summary>
        int SubIndex { get; }

        /// <summary>
        /// Gets the text id.
        /// </summary>
        string TId { get; }
    }
}
