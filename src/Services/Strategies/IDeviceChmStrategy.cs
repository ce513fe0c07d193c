using Lanrovel.Model.Device;
using Lanrovel.Model.Parameter;

namespace Lanrovel.Services.HelpManager.Strategies
{
    /// <summary>
    /// Product line specific rules for finding help files and topics.
    /// </summary>
    public interface IDeviceChmStrategy
    {
        /// <summary>
        /// Checks if an encoded type belongs to the product line.
        /// </summary>
        bool IsProductLineForStrategy(string encodedType);

        /// <summary>
        /// Checks if a parameter belongs to a module.
        /// </summary>
        bool IsModuleParameter(IDevice device, IParameter parameter);

        /// <summary>
        /// Gets the device encoded type for a parameter.
        /// </summary>
        string GetEncodedTypeForDevice(IDevice device, IParameter parameter);

        /// <summary>
        /// Gets the module encoded type for a parameter.
        /// </summary>
        string GetEncodedTypeForDeviceModule(IDevice device, IParameter parameter);

        /// <summary>
        /// Gets the device encoded type for an error code.
        /// </summary>
        string GetEncodedTypeForDevice(IDevice device, uint errorCode);

        /// <summary>
        /// Gets the module encoded type for an error code.
        /// </summary>
        string GetEncodedTypeForDeviceModule(IDevice device, uint errorCode);

        /// <summary>
        /// Gets the module offset for a parameter.
        /// </summary>
        int GetModuleOffset(IDevice device, IParameter parameter);

        /// <summary>
        /// Gets the topic id for an error code.
        /// </summary>
        int? GetTopicIdFromErrorCode(IDevice device, uint errorCode);
    }
}
