// Stand-in for the host tool (not part of this project): only the members the help manager calls.
using System.Collections;
using System.Collections.Generic;

namespace Lanrovel.Model.Packages
{
    /// <summary>
    /// The manifest of an installed package.
    /// </summary>
    public class PackageManifest
    {
        /// <summary>
        /// Gets the properties of the package.
        /// </summary>
        public IDictionary Properties { get; } = new Hashtable();

        /// <summary>
        /// Gets the modules of the package.
        /// </summary>
        public List<PackageModule> Modules { get; } = new List<PackageModule>();

        /// <summary>
        /// Gets or sets the folder the package is installed in.
        /// </summary>
        public string Folder { get; set; }
    }
}
