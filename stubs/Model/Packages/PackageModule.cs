// Stand-in for the host tool (not part of this project): only the members the help manager calls.
namespace Lanrovel.Model.Packages
{
    /// <summary>
    /// One module (file) of a package.
    /// </summary>
    public class PackageModule
    {
        /// <summary>
        /// Gets or sets the module name.
        /// </summary>
        public string Name { get; set; }
    }
}
