// Stand-in for the host tool (not part of this project): only the members the help manager calls.
namespace Lanrovel.Model.Device
{
    /// <summary>
    /// A slot of a device that can hold a module.
    /// </summary>
    public interface IDeviceModuleSlot
    {
        /// <summary>
        /// Gets the code offset of the parameters of the module in this slot.
        /// </summary>
        int Offset { get; }

        /// <summary>
        /// Gets the slot type.
        /// </summary>
        string Type { get; }
    }
}
