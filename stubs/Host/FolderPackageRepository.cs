// Stand-in for the host tool (not part of this project): a plain working implementation for the example and the tests.
using System.Collections.Generic;
using System.IO;
using Lanrovel.Model.Packages;
using Lanrovel.Services.Packages;

namespace Lanrovel.Stubs
{
    /// <summary>
    /// Package repository over a folder: each subfolder is one installed package, described by
    /// its file package.manifest (lines "ContentType=...", "Module=FILE" and "Property=value"),
    /// with the module files beside it.
    /// </summary>
    public class FolderPackageRepository : IModuleRepositoryAccess, IModuleRepository
    {
        /// <summary>
        /// The name of the manifest file in a package folder.
        /// </summary>
        public const string ManifestFileName = "package.manifest";

        /// <summary>
        /// The folder holding the packages.
        /// </summary>
        private readonly string folder;

        /// <summary>
        /// Creates the repository over a folder.
        /// </summary>
        public FolderPackageRepository(string folder)
        {
            this.folder = folder;
        }

        public IEnumerable<PackageManifest> GetInstalledPackages(string contentType)
        {
            var manifests = new List<PackageManifest>();
            if (!Directory.Exists(this.folder))
            {
                return manifests;
            }

            foreach (var packageFolder in Directory.GetDirectories(this.folder))
            {
                var manifestFile = Path.Combine(packageFolder, ManifestFileName);
                if (!File.Exists(manifestFile))
                {
                    continue;
                }

                var manifest = new PackageManifest { Folder = packageFolder };
                string packageContentType = null;
                foreach (var line in File.ReadAllLines(manifestFile))
                {
                    var separator = line.IndexOf('=');
                    if (separator < 0)
                    {
                        continue;
                    }

                    var key = line.Substring(0, separator).Trim();
                    var value = line.Substring(separator + 1).Trim();
                    if (key == "ContentType")
                    {
                        packageContentType = value;
                    }
                    else if (key == "Module")
                    {
                        manifest.Modules.Add(new PackageModule { Name = value });
                    }
                    else
                    {
                        manifest.Properties[key] = value;
                    }
                }

                if (packageContentType == contentType)
                {
                    manifests.Add(manifest);
                }
            }

            return manifests;
        }

        public FileSystemInfo GetModuleFileSystemInfo(PackageManifest manifest, string moduleName)
        {
            return new FileInfo(Path.Combine(manifest.Folder, moduleName));
        }
    }
}
