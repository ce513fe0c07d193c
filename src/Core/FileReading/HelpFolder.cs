using System.IO;
using Lanrovel.Engineering;
using Lanrovel.Services.Configuration;
using Lanrovel.Services.HelpManager;

namespace Lanrovel.Implementations.HelpManager.Core.FileReading
{
    /// <summary>
    /// The folder 'help' of the application directory and the names of its help files.
    /// </summary>
    internal static class HelpFolder
    {
        /// <summary>
        /// The software product of the main help.
        /// </summary>
        public const string MainHelp = "Help";

        /// <summary>
        /// Gets the software product of the product help, from the configuration value
        /// SoftwareProduct.
        /// </summary>
        public static string SoftwareProduct
        {
            get { return SystemManager.GetService<IConfiguration>().GetValue("SoftwareProduct", string.Empty); }
        }

        /// <summary>
        /// Gets the software product of a help target: the main help for Help, the product help
        /// for Page, else string.Empty.
        /// </summary>
        public static string GetSoftwareProduct(HelpTargetContext helpTargetContext)
        {
            return helpTargetContext == HelpTargetContext.Help ? MainHelp
                : helpTargetContext == HelpTargetContext.Page ? SoftwareProduct : string.Empty;
        }

        /// <summary>
        /// Gets the full path of a file in the help folder (or in one of its subfolders).
        /// </summary>
        /// <param name="subFolder">The subfolder, or string.Empty.</param>
        /// <param name="name">The file name without extension; empty gives string.Empty.</param>
        /// <param name="ending">The end of the file name, e.g. ".chm".</param>
        /// <returns>The full path when the file exists, else string.Empty.</returns>
        public static string GetExistingFile(string subFolder, string name, string ending)
        {
            if (string.IsNullOrEmpty(name))
            {
                return string.Empty;
            }

            var appFolder = SystemManager.GetService<IConfiguration>().GetValue("ApplicationDirectory", null);
            var file = Path.Combine(appFolder, "help", subFolder, name + ending);
            return File.Exists(file) ? file : string.Empty;
        }
    }
}
