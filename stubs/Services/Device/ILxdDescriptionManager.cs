// Stand-in for the host tool (not part of this project): only the members the help manager calls.
using Lanrovel.Model.Device;

namespace Lanrovel.Services.Device
{
    /// <summary>
    /// Gives the device description files of devices.
    /// </summary>
    public interface ILxdDescriptionManager
    {
        /// <summary>
        /// Gets the device description file of a device.
        /// </summary>
        LxdDevice GetLxd(IDevice device);
    }
}
