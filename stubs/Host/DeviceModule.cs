// Stand-in for the host tool (not part of this project): a plain working implementation for the example and the tests.
using Lanrovel.Model.Device;

namespace Lanrovel.Stubs
{
    /// <summary>
    /// A module of the in-memory device model.
    /// </summary>
    public class DeviceModule : IDeviceModule
    {
        /// <summary>
        /// Creates a module of an encoded type on a device.
        /// </summary>
        public DeviceModule(Device device, string encodedType)
        {
            this.Device = device;
            this.EncodedType = encodedType;
        }

        /// <summary>
        /// Gets the device the module is plugged into.
        /// </summary>
        public Device Device { get; }

        /// <summary>
        /// Gets the encoded type.
        /// </summary>
        public string EncodedType { get; }
    }
}
