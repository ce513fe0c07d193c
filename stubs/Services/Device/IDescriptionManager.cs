// Stand-in for the host tool (not part of this project): only the members the help manager calls.
using Lanrovel.Model.Device;

namespace Lanrovel.Services.Device
{
    /// <summary>
    /// Gives the descriptions of devices and modules.
    /// </summary>
    public interface IDescriptionManager
    {
        /// <summary>
        /// Gets the description of a device.
        /// </summary>
        DeviceDescription GetDescription(IDevice device);

        /// <summary>
        /// Gets the description of a module.
        /// </summary>
        DeviceDescription GetDescription(IDeviceModule deviceModule);
    }
}
