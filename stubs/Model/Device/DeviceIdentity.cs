// Stand-in for the host tool (not part of this project): only the members the help manager calls.
namespace Lanrovel.Model.Device
{
    /// <summary>
    /// The identity of a device or module.
    /// </summary>
    public class DeviceIdentity
    {
        /// <summary>
        /// Gets or sets the encoded type.
        /// </summary>
        public string EncodedType { get; set; }
    }
}
