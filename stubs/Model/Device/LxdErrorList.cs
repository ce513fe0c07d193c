// Stand-in for the host tool (not part of this project): only the members the help manager calls.
using System.Collections.Generic;

namespace Lanrovel.Model.Device
{
    /// <summary>
    /// The error entries of a device description.
    /// </summary>
    public class LxdErrorList
    {
        /// <summary>
        /// Gets the errors.
        /// </summary>
        public List<LxdError> Errors { get; } = new List<LxdError>();
    }
}
