// Stand-in for the host tool (not part of this project): only the members the help manager calls.
namespace Lanrovel.Model.Device
{
    /// <summary>
    /// A device of the project.
    /// </summary>
    public interface IDevice
    {
    }
}
