// Stand-in for the host tool (not part of this project): only the members the help manager calls.
using System.Collections.Generic;
using Lanrovel.Model.Device;

namespace Lanrovel.Services.Device
{
    /// <summary>
    /// Gives the modules and slots of devices.
    /// </summary>
    public interface IDeviceModuleManager
    {
        /// <summary>
        /// Gets the device a module is plugged into.
        /// </summary>
        IDevice GetDevice(IDeviceModule deviceModule);

        /// <summary>
        /// Gets the modules of a device.
        /// </summary>
        IEnumerable<IDeviceModule> GetDeviceModules(IDevice device);

        /// <summary>
        /// Gets the slot holding a module.
        /// </summary>
        IDeviceModuleSlot GetSlot(IDeviceModule deviceModule);

        /// <summary>
        /// Gets the slots of a device.
        /// </summary>
        IEnumerable<IDeviceModuleSlot> GetSlots(IDevice device);

        /// <summary>
        /// Gets the module in a slot, or null.
        /// </summary>
        IDeviceModule GetDeviceModule(IDeviceModuleSlot slot);
    }
}
