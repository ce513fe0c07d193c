// Stand-in for the host tool (not part of this project): only the members the help manager calls.
using Lanrovel.Model.Device;
using Lanrovel.Model.Parameter;

namespace Lanrovel.Services.Parameter
{
    /// <summary>
    /// Gives the parameters of devices and their values.
    /// </summary>
    public interface IParameterManager
    {
        /// <summary>
        /// Gets the device a parameter belongs to.
        /// </summary>
        IDevice GetDevice(IParameter parameter);

        /// <summary>
        /// Gets the module a parameter belongs to, or null for a device parameter.
        /// </summary>
        IDeviceModule GetDeviceModule(IParameter parameter);

        /// <summary>
        /// Gets a code parameter of a device, or null.
        /// </summary>
        IParameter GetParameter(IDevice device, CodeId codeId);

        /// <summary>
        /// Reads the value of a parameter.
        /// </summary>
        ReadResult Read(IParameter parameter);
    }
}
