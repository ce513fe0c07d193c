// Stand-in for the host tool (not part of this project): a plain working implementation for the example and the tests.
using System.Collections.Generic;
using Lanrovel.Model.Device;

namespace Lanrovel.Stubs
{
    /// <summary>
    /// A device of the in-memory device model.
    /// </summary>
    public class Device : IDevice
    {
        /// <summary>
        /// Creates a device of an encoded type.
        /// </summary>
        public Device(string encodedType)
        {
            this.EncodedType = encodedType;
        }

        /// <summary>
        /// Gets the encoded type.
        /// </summary>
        public string EncodedType { get; }

        /// <summary>
        /// Gets the slots of the device.
        /// </summary>
        public List<DeviceSlot> Slots { get; } = new List<DeviceSlot>();

        /// <summary>
        /// Gets the error entries of the device description.
        /// </summary>
        public LxdErrorList ErrorList { get; } = new LxdErrorList();
    }
}
