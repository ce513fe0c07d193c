// Stand-in for the host tool (not part of this project): only the members the help manager calls.
using System.IO;
using Lanrovel.Model.Packages;

namespace Lanrovel.Services.Packages
{
    /// <summary>
    /// Gives the files of installed packages.
    /// </summary>
    public interface IModuleRepository
    {
        /// <summary>
        /// Gets the file of a module of a package.
        /// </summary>
        FileSystemInfo GetModuleFileSystemInfo(PackageManifest manifest, string moduleName);
    }
}
