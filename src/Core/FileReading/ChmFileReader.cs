using System;
using System.Globalization;
using System.IO;

namespace Lanrovel.Implementations.HelpManager.Core.FileReading
{
    /// <summary>
    /// Finds the compiled help files (NAME.chm) in the help folder and the topic ids of their
    /// keyword maps (NAME.fbmap, one "keyword=topicId" a line).
    /// </summary>
    public class ChmFileReader
    {
        /// <summary>
        /// The instance.
        /// </summary>
        private static ChmFileReader instance;

        /// <summary>
        /// Prevents a default instance of the <see cref="ChmFileReader"/> class from being instantiated.
        /// </summary>
        private ChmFileReader()
        {
        }

        /// <summary>
        /// Gets Instance.
        /// </summary>
        public static ChmFileReader Instance
        {
            get { return instance ?? (instance = new ChmFileReader()); }
        }

        /// <summary>
        /// Gets the help file of a software product: help\NAME.chm.
        /// </summary>
        /// <returns>The full path, or string.Empty when the file does not exist.</returns>
        public string GetHelpFileNameBySoftwareProduct(string softwareProduct)
        {
            return HelpFolder.GetExistingFile(string.Empty, softwareProduct, ".chm");
        }

        /// <summary>
        /// Gets the help file of a device or module: help\TYPE.chm.
        /// </summary>
        /// <returns>The full path, or string.Empty when the file does not exist.</returns>
        public string GetHelpFileByEncodedType(string encodedType)
        {
            return HelpFolder.GetExistingFile(string.Empty, encodedType, ".chm");
        }

        /// <summary>
        /// Gets the help file of a technology application: help\ID.chm.
        /// </summary>
        /// <returns>The full path, or string.Empty when the file does not exist.</returns>
        public string GetHelpFileByTechApplicationId(string techApplicationId)
        {
            return HelpFolder.GetExistingFile(string.Empty, techApplicationId, ".chm");
        }

        /// <summary>
        /// Gets the help file of a device library: help\DeviceLib\TYPE.chm.
        /// </summary>
        /// <returns>The full path, or string.Empty when the file does not exist.</returns>
        public string GetHelpFileByDeviceLib(string encodedType)
        {
            return HelpFolder.GetExistingFile("DeviceLib", encodedType, ".chm");
        }

        /// <summary>
        /// Gets the topic id of a keyword from the keyword map beside a help file.
        /// </summary>
        /// <param name="helpFile">The help file.</param>
        /// <param name="keyword">The keyword.</param>
        /// <returns>The topic id, or 0 when the map or the keyword is missing.</returns>
        public int GetTopicIdFromfbMap(string helpFile, string keyword)
        {
            if (string.IsNullOrEmpty(helpFile) || string.IsNullOrEmpty(keyword))
            {
                return 0;
            }

            var mapFile = Path.ChangeExtension(helpFile, ".fbmap");
            if (!File.Exists(mapFile))
            {
                return 0;
            }

            foreach (var line in File.ReadAllLines(mapFile))
            {
                var separator = line.IndexOf('=');
                int topicId;
                if (separator > 0
                    && string.Equals(line.Substring(0, separator).Trim(), keyword, StringComparison.OrdinalIgnoreCase)
                    && int.TryParse(line.Substring(separator + 1).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out topicId))
                {
                    return topicId;
                }
            }

            return 0;
        }
    }
}
