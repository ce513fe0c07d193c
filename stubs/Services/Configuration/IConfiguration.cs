// Stand-in for the host tool (not part of this project): only the members the help manager calls.
namespace Lanrovel.Services.Configuration
{
    /// <summary>
    /// The host's configuration values.
    /// </summary>
    public interface IConfiguration
    {
        /// <summary>
        /// Gets the value of a key, or the default value when the key is not set.
        /// </summary>
        string GetValue(string key, string defaultValue);
    }
}
