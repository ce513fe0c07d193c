using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Lanrovel.Engineering;
using Lanrovel.Implementations.HelpManager.Datastore;
using Lanrovel.Model.Packages;
using Lanrovel.Services.Packages;

namespace Lanrovel.Implementations.HelpManager.FileReading
{
    /// <summary>
    /// Singleton that fills a caller-owned dictionary with parameter hint texts. It reads the
    /// application help folder first and reads the installed help packages only when that yields
    /// nothing.
    /// </summary>
    public class ParameterHintFileReader
    {
        /// <summary>
        /// The help type packages.
        /// </summary>
        private const string HelpContentTypePackages = "Help";

        /// <summary>
        /// The tracing.
        /// </summary>
        private readonly ITracing tracing;

        /// <summary>
        /// The instance.
        /// </summary>
        private static ParameterHintFileReader instance;

        /// <summary>
        /// Prevents a default instance of the <see cref="ParameterHintFileReader"/> class from being instantiated.
        /// </summary>
        private ParameterHintFileReader()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Gets Instance.
        /// </summary>
        public static ParameterHintFileReader Instance
        {
            get
            {
                // The instance is created on first access and reused for every later call.
                return instance ?? (instance = new ParameterHintFileReader());
            }
        }

        /// <summary>
        /// The read data to code parameter dictionary.
        /// </summary>
        /// <param name="productline">
        /// The productline.
        /// </param>
        /// <param name="dictionary">
        /// The dictionary.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>. True if toolTips are found else false.
        /// </returns>
        public bool ReadDataToCodeParameterDictionary(string productline, Dictionary<string, Dictionary<string, string>> dictionary)
        {
            this.tracing.EnterMethod(productline);

            this.tracing.Info("Reading Parameter hints for Product line: " + productline);

            // The package data is read only when this returns false. It returns true once some
            // file stored a parameter-level or Subcode text.
            if (LoadHintsFromAppFolder(productline, dictionary))
            {
                return true;
            }

            if (LoadHintsFromPackageData(productline, dictionary))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the data from hint files in the application folders.
        /// </summary>
        /// <param name="productline">The product line.</param>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns>True, if a hint file is found.</returns>
        private static bool LoadHintsFromAppFolder(string productline, Dictionary<string, Dictionary<string, string>> dictionary)
        {
            // get the data from the 'Help' subfolder of the application folder

            var configService = SystemManager.GetService<Lanrovel.Services.Configuration.IConfiguration>();
            // A null value makes Path.Combine throw, and nothing in this method or its caller
            // catches it.
            var appFolder = configService.GetValue("ApplicationDirectory", null);
            var helpDirectory = Path.Combine(appFolder, "help");
            helpDirectory = Path.Combine(helpDirectory, productline);

            // The full culture name is used, e.g. "_de-DE.xml" for German (Germany). A file for
            // "de" alone or for another language is never taken.
            var fileEnding = "_" + CultureInfo.CurrentUICulture.Name + ".xml";

            if (!Directory.Exists(helpDirectory))
            {
                // the directory does not exist
                return false;
            }

            bool hintFileFound = false;
            // GetFiles already returns absolute paths, so the Combine call leaves them unchanged.
            // Every matching file is read, in the order GetFiles returns them.
            foreach (var file in Directory.GetFiles(helpDirectory).Select(fileName => new FileInfo(Path.Combine(helpDirectory, fileName))).Where(hintFile => hintFile.FullName.EndsWith(fileEnding, StringComparison.OrdinalIgnoreCase)))
            {
                // Reading does not stop at the first file, so texts from several files for the
                // same key are concatenated.
                if (GetDataFromFile(productline, dictionary, file))
                {
                    hintFileFound = true;
                }
            }

            return hintFileFound;
        }

        /// <summary>
        /// The get data from file.
        /// </summary>
        /// <param name="productline">
        /// The productline.
        /// </param>
        /// <param name="dictionary">
        /// The dictionary.
        /// </param>
        /// <param name="hintFile">
        /// The hint file.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private static bool GetDataFromFile(string productline, Dictionary<string, Dictionary<string, string>> dictionary, FileInfo hintFile)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, loading fetches no external DTDs or entities.
                doc.XmlResolver = null;
                doc.Load(hintFile.FullName);

                var fileIdentificationNode = doc.SelectSingleNode("//ParameterHints/FileIdentification") as XmlElement;
                if (fileIdentificationNode == null)
                {
                    return false;
                }

                // A missing ProductFamily attribute throws here, and the catch below turns that
                // into false.
                var productFamily = fileIdentificationNode.Attributes["ProductFamily"].Value;

                if (string.IsNullOrEmpty(productFamily))
                {
                    return false;
                }

                // This comparison ignores case, while the package filter compares the product
                // family with case.
                if (string.Equals(productFamily, productline, StringComparison.OrdinalIgnoreCase))
                {
                    // The file is loaded a second time inside this call.
                    return DataToCodeParameterDictionary(hintFile, productline, dictionary);
                }
            }
            catch (Exception e)
            {
                var tracing = SystemManager.GetTracing(typeof(ParameterHintFileReader));
                tracing.Exception(e);
                return false;
            }

            return false;
        }

        /// <summary>
        /// Gets the data from hint files in the package data repository.
        /// </summary>
        /// <param name="productline">The product line.</param>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns>True, if a hint file is found.</returns>
        private static bool LoadHintsFromPackageData(string productline, Dictionary<string, Dictionary<string, string>> dictionary)
        {
            // get the data from packages
            // only the file for the current culture is used
            // no fallback logic

            bool hintFileFound = false;
            // The same full-culture ending as the app folder uses. There is no fallback to another
            // language.
            var fileEnding = "_" + CultureInfo.CurrentUICulture.Name + ".xml";

            try
            {
                var moduleRepositoryAccess = SystemManager.GetService<IModuleRepositoryAccess>();
                var packageManifests = moduleRepositoryAccess.GetInstalledPackages(HelpContentTypePackages);

                foreach (var manifest in packageManifests)
                {
                    // A manifest must have both properties, and both must equal the expected
                    // strings with case. A non-string property value never matches.
                    if (manifest == null || !manifest.Properties.Contains("HelpType") || !"ParameterHints".Equals(manifest.Properties["HelpType"]) || !manifest.Properties.Contains("ProductFamily") || !productline.Equals(manifest.Properties["ProductFamily"]))
                    {
                        continue;
                    }

                    // found a matching manifest

                    var moduleRepository = SystemManager.GetService<IModuleRepository>();

                    foreach (var module in manifest.Modules)
                    {
                        // get file for the culture
                        var file = moduleRepository.GetModuleFileSystemInfo(manifest, module.Name) as FileInfo;
                        // A module that is not a FileInfo gives null here and is skipped.
                        if (file != null && file.Name.EndsWith(fileEnding, StringComparison.OrdinalIgnoreCase))
                        {
                            if (GetDataFromFile(productline, dictionary, file))
                            {
                                hintFileFound = true;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Files read before the exception stay in the dictionary, and the flag keeps its
                // value.
                var tracing = SystemManager.GetTracing(typeof(ParameterHintFileReader));
                tracing.Exception(e);
            }

            return hintFileFound;
        }

        /// <summary>
        /// Stores each Parameter text under subcode 0 and each Subcode text under its own code,
        /// once for every EncodedType of the file.
        /// </summary>
        private static bool DataToCodeParameterDictionary(
            FileSystemInfo hintfile,
            string productline,
            Dictionary<string, Dictionary<string, string>> dictionary)
        {
            if (!hintfile.Exists)
            {
                return false;
            }

            // Stays false unless a Parameter or Subcode text is processed.
            bool result = false;

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(hintfile.FullName);

                // Only non-empty EncodedType values are kept. With none, the loop still runs, but
                // InsertIntoDictionary stores nothing.
                var encodedTypes = doc.SelectNodes("//ParameterHints/FileIdentification/EncodedType").Cast<XmlNode>().Where(node => !string.IsNullOrEmpty(node.InnerText)).Select(node => node.InnerText).ToList();

#pragma warning disable CA1062 // Validate arguments of public methods
                foreach (XmlNode parameter in doc.SelectNodes("//ParameterHints/Parameters/Parameter"))
#pragma warning restore CA1062 // Validate arguments of public methods
                {
                    try
                    {
                        // A missing Code or HelpText attribute throws. The inner catch skips only
                        // this parameter.
                        var strCode = parameter.Attributes["Code"].Value;
                        var helpText = parameter.Attributes["HelpText"].Value;

                        if (string.IsNullOrEmpty(strCode))
                        {
                            continue;
                        }

                        // The parameter-level text uses subcode "0", so a Subcode with Code "0"
                        // appends to the same entry.
                        InsertIntoDictionary(dictionary, productline, encodedTypes, strCode, "0", helpText);
                        result = true;

                        if (parameter.HasChildNodes)
                        {
#pragma warning disable CA1062 // Validate arguments of public methods
                            foreach (XmlNode subNode in parameter.ChildNodes)
#pragma warning restore CA1062 // Validate arguments of public methods
                            {
                                // The name is checked first because comment and text nodes have
                                // null Attributes. Checking the name first avoids that null
                                // reference.
                                if (!string.Equals(subNode.Name, "Subcode", StringComparison.OrdinalIgnoreCase) || subNode.Attributes.Count == 0 || subNode.Attributes["Code"] == null || subNode.Attributes["HelpText"] == null)
                                {
                                    continue;
                                }

                                var strSubcode = subNode.Attributes["Code"].Value;
                                var strText = subNode.Attributes["HelpText"].Value;

                                InsertIntoDictionary(dictionary, productline, encodedTypes, strCode, strSubcode, strText);

                                // Set even when InsertIntoDictionary dropped the entry because a
                                // code did not parse.
                                result = true;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        var tracing = SystemManager.GetTracing(typeof(ParameterHintFileReader));
                        tracing.Exception(e);
                    }
                }
            }
            catch (Exception e)
            {
                var tracing = SystemManager.GetTracing(typeof(ParameterHintFileReader));
                tracing.Exception(e);
            }

            return result;
        }

        /// <summary>
        /// Inserts a new entry into the dictionary.
        /// </summary>
        /// <param name="productline">The productline.</param>
        /// <param name="encodedTypes">The encoded types.
        /// The help text is stored for all of these types.</param>
        /// <param name="strCode">The OCC code as string.</param>
        /// <param name="strSubcode">The OCC code subcode as string.</param>
        /// <param name="helpText">The help text.</param>
        private static void InsertIntoDictionary(Dictionary<string, Dictionary<string, string>> dictionary, string productline, IEnumerable<string> encodedTypes, string strCode, string strSubcode, string helpText)
        {
            int code, subcode;
            try
            {
                // Invariant parsing: "12" becomes 12. Non-numeric text, or a value outside the int
                // range, is traced, and the entry is dropped.
                code = int.Parse(strCode, CultureInfo.InvariantCulture);
                subcode = int.Parse(strSubcode, CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                var tracing = SystemManager.GetTracing(typeof(ParameterHintFileReader));
                tracing.Exception(e);
                return;
            }

            var key = CodeParameterTooltipDictionary.CreateParameterKeyString(code, subcode);

            // The same text is stored once for every encoded type, so two types give two identical
            // entries.
            foreach (var encType in encodedTypes)
            {
                var deviceKey = CodeParameterTooltipDictionary.CreateDictionaryKeyString(productline, encType);
                if (dictionary.ContainsKey(deviceKey))
                {
                    if (dictionary[deviceKey].ContainsKey(key))
                    {
                        // No separator is inserted: an existing "A" plus a new "B" becomes "AB".
                        // This happens with duplicate codes and when several files are read.
                        dictionary[deviceKey][key] += helpText;
                    }
                    else
                    {
                        dictionary[deviceKey].Add(key, helpText);
                    }
                }
                else
                {
                    dictionary.Add(deviceKey, new Dictionary<string, string> { { key, helpText } });
                }
            }
        }
    }
}
