// Stand-in for the host tool (not part of this project): only the members the help manager calls.
using System.Collections.Generic;
using Lanrovel.Model.Packages;

namespace Lanrovel.Services.Packages
{
    /// <summary>
    /// Lists the installed packages.
    /// </summary>
    public interface IModuleRepositoryAccess
    {
        /// <summary>
        /// Gets the manifests of the installed packages of a content type.
        /// </summary>
        IEnumerable<PackageManifest> GetInstalledPackages(string contentType);
    }
}
