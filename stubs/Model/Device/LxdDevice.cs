// Stand-in for the host tool (not part of this project): only the members the help manager calls.
namespace Lanrovel.Model.Device
{
    /// <summary>
    /// The device description file of a device.
    /// </summary>
    public class LxdDevice
    {
        /// <summary>
        /// Gets or sets the error list.
        /// </summary>
        public LxdErrorList ErrorList { get; set; }
    }
}
