// Stand-in for the host tool (not part of this project): only the members the help manager calls.
namespace Lanrovel.Model.Device
{
    /// <summary>
    /// One error entry of a device description.
    /// </summary>
    public class LxdError
    {
        /// <summary>
        /// Gets or sets the error number.
        /// </summary>
        public int Number { get; set; }

        /// <summary>
        /// Gets or sets the topic id of the error's help page.
        /// </summary>
        public string TID { get; set; }
    }
}
