// Stand-in for the host tool (not part of this project): only the members the help manager calls.
namespace Lanrovel.Model.Device
{
    /// <summary>
    /// The description of a device or module.
    /// </summary>
    public class DeviceDescription
    {
        /// <summary>
        /// Gets or sets the identity.
        /// </summary>
        public DeviceIdentity Identity { get; set; }
    }
}
