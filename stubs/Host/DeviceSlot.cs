// Stand-in for the host tool (not part of this project): a plain working implementation for the example and the tests.
using Lanrovel.Model.Device;

namespace Lanrovel.Stubs
{
    /// <summary>
    /// A slot of a device of the in-memory device model.
    /// </summary>
    public class DeviceSlot : IDeviceModuleSlot
    {
        /// <summary>
        /// Creates a slot of a type with the code offset of its module's parameters.
        /// </summary>
        public DeviceSlot(string type, int offset)
        {
            this.Type = type;
            this.Offset = offset;
        }

        public int Offset { get; }

        public string Type { get; }

        /// <summary>
        /// Gets or sets the module in the slot.
        /// </summary>
        public DeviceModule Module { get; set; }
    }
}
