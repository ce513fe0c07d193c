// Stand-in for the host tool (not part of this project): only the members the help manager calls.
namespace Lanrovel.Model.Device
{
    /// <summary>
    /// A module plugged into a slot of a device.
    /// </summary>
    public interface IDeviceModule
    {
    }
}
