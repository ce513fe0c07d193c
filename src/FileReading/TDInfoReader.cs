/*
 * Reads a TDInfo XML file of parameter descriptions and adds its texts to a nested dictionary
 * whose outer key combines product line and encoded device type and whose inner key is built from
 * parameter code and subcode. The static GetHintFile searches for such a file, first under fixed
 * names in the application's help folder, then in installed Help packages with current culture,
 * English and German in that order. ReadDataToCodeParameterDictionary reads whatever file
 * TDInfoFile holds on the shared instance, so that property must be set first. GetDeviceList maps
 * device attributes to encoded types through the product line's strategy, and
 * ParseTextFromTdInfoNode turns the entry markup into RTF-style control words. Texts for an
 * existing key are appended, not replaced.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Lanrovel.Engineering;
using Lanrovel.Implementations.HelpManager.Datastore;
using Lanrovel.Model.Packages;
using Lanrovel.Services.HelpManager.Strategies;
using Lanrovel.Services.Packages;

namespace Lanrovel.Implementations.HelpManager.FileReading
{
    /// <summary>
    /// Only one instance exists per process, created lazily on first access to Instance, so every
    /// caller shares the same TDInfoFile value.
    /// </summary>
    public class TDInfoReader
    {
        /// <summary>
        /// The help content type packages.
        /// </summary>
        private const string HelpContentTypePackages = "Help";

        /// <summary>
        /// The tracing.
        /// </summary>
        private readonly ITracing tracing;

        /// <summary>
        /// The tdinfo file.
        /// </summary>
        private FileInfo tdInfoFile = null;

        /// <summary>
        /// The instance.
        /// </summary>
        private static TDInfoReader instance;

        /// <summary>
        /// Prevents a default instance of the <see cref="TDInfoReader"/> class from being instantiated.
        /// </summary>
        private TDInfoReader()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Gets Instance.
        /// </summary>
        public static TDInfoReader Instance
        {
            get
            {
                return instance ?? (instance = new TDInfoReader());
            }
        }

        /// <summary>
        /// Gets or sets the specific TDInfoFile path.
        /// </summary>
        public FileInfo TDInfoFile
        {
            // The value stays on the shared instance and is used by every later read until it is
            // set again; no check is made when it is assigned.
            get
            {
                return this.tdInfoFile;
            }

            set
            {
                this.tdInfoFile = value;
            }
        }

        /// <summary>
        /// Reads the hints from TDInfo file and fills it to the dictionary <paramref name="dictionary"/>.
        /// </summary>
        /// <param name="productline">The product line.</param>
        /// <param name="dictionary">The dictionary where the hints will be stored.
        /// <remarks>
        /// The key for the dictionary is a concatenation of the encoded type of the device and the string "[code].[subcode]"
        /// </remarks>
        /// </param>        
        /// <returns><see langword="true"/>, if the function was able to find and read a TDInfo file; <see langword="false"/> otherwise.</returns>
        public bool ReadDataToCodeParameterDictionary(string productline, Dictionary<string, Dictionary<string, string>> dictionary)
        {
            this.tracing.EnterMethod(productline);

            // TDInfoFile has to be set before this call; with a null value the FullName access
            // here throws before any other check.
            this.tracing.Info("Reading TDInfo File: " + this.tdInfoFile.FullName);

            // A FileInfo may point to a missing path; such a file gives false and leaves the
            // dictionary unchanged.
            if (!this.tdInfoFile.Exists)
            {
                return false;
            }

            // according to the current decision tooltips are only available in german
            if (!string.Equals(CultureInfo.CurrentUICulture.Name, "de-DE", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // The XmlResolver is cleared so loading fetches no external entities or DTDs; load and
            // parse errors are not caught in this method and reach the caller.
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(this.tdInfoFile.FullName);

#pragma warning disable CA1062 // Validate arguments of public methods
            // The XPath matches parameter elements at any depth of the document, not only direct
            // children of the root.
            foreach (XmlNode parameter in doc.SelectNodes("//parameter"))
#pragma warning restore CA1062 // Validate arguments of public methods
            {
                var paramAttributeCollection = parameter.Attributes;
                if (paramAttributeCollection == null || paramAttributeCollection.Count == 0)
                {
                    continue;
                }

                int code;

                // A codenumber that is not an integer skips the whole parameter, including all of
                // its td_info children.
                if (!int.TryParse(paramAttributeCollection["codenumber"].Value, out code))
                {
                    continue;
                }

                List<string> deviceList;

                // This device list only acts as a gate: a parameter with no device attribute set
                // to true is skipped, while the devices that receive texts come from each td_info
                // child below.
                if (!GetDeviceList(productline, out deviceList, paramAttributeCollection))
                {
                    continue;
                }
#pragma warning disable CA1062 // Validate arguments of public methods
                foreach (XmlNode child in parameter.ChildNodes)
#pragma warning restore CA1062 // Validate arguments of public methods
                {
                    // this route applies to tdinfo version 2.x
                    if (string.Compare(child.Name, "td_info", StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        continue;
                    }

                    var childAttributeCollection = child.Attributes;

                    if (childAttributeCollection == null || childAttributeCollection.Count == 0)
                    {
                        continue;
                    }

                    // td_info entries that carry a selectvalue attribute are never stored.
                    if (childAttributeCollection["selectvalue"] != null)
                    {
                        continue;
                    }

                    List<string> devicesFromSelectiveCode;

                    // The devices flagged true on this td_info child decide which device keys
                    // receive its text; a child with none is skipped.
                    if (!GetDeviceList(productline, out devicesFromSelectiveCode, childAttributeCollection))
                    {
                        continue;
                    }

                    // The inner markup of the child, not its plain text, is converted, so
                    // formatting elements become control words in the stored string.
                    var infoText = ParseTextFromTdInfoNode(child.InnerXml);

                    var key = string.Empty;

                    // Key choice for codenumber 120: no subcode or subcode "all" gives the key for
                    // (120, 0); a numeric subcode such as "3" skips the child; any other text,
                    // such as "1-4", also ends at the key for (120, 0).
                    if (childAttributeCollection["subcode"] == null || string.Compare(childAttributeCollection["subcode"].Value, "all", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // This is consistent with OpenSearch / OCA Tooltip interface.
                        key = CodeParameterTooltipDictionary.CreateParameterKeyString(code, 0);
                    }
                    else
                    {
                        // nothing to do with OpenSearch entries
                        int numericSubcode;
                        // Numeric subcodes are not stored, so from this file only code-level
                        // entries with subcode 0 reach the dictionary.
                        if (int.TryParse(childAttributeCollection["subcode"].Value, out numericSubcode))
                        {
                            continue;
                        }

                        key = CodeParameterTooltipDictionary.CreateParameterKeyString(code, 0);
                    }

                    // Empty encoded types are ignored; each other one gets its own outer key
                    // combined with the product line.
                    foreach (var encoded in devicesFromSelectiveCode)
                    {
                        if (!string.IsNullOrEmpty(encoded))
                        {
                            var deviceKey = CodeParameterTooltipDictionary.CreateDictionaryKeyString(productline, encoded);
                            if (dictionary.ContainsKey(deviceKey))
                            {
                                if (dictionary[deviceKey].ContainsKey(key))
                                {
                                    // A further text for the same device and key is appended to
                                    // the first with no separator, so two td_info children for
                                    // code 120 and the same device end up as one string.
                                    dictionary[deviceKey][key] += infoText;
                                }
                                else
                                {
                                    dictionary[deviceKey].Add(key, infoText);
                                }
                            }
                            else
                            {
                                dictionary.Add(deviceKey, new Dictionary<string, string> { { key, infoText } });
                            }
                        }
                    }
                }
            }

            // True only means the file was loaded; it is returned even when no entry was added.
            return true;
        }

        /// <summary>
        /// Parses the nodes found in the TDInfo file and returns the text as string.
        /// </summary>
        /// <param name="xmlText">The xml text that should be parsed.</param>
        /// <returns>The text from the node</returns>
        private static string ParseTextFromTdInfoNode(string xmlText)
        {
            // Replacements run in order, each on the output of the previous one.
            // RegexOptions.Multiline only changes ^ and $, which no pattern uses, so '.' still
            // stops at line breaks and a greedy '.*' removes from the first opening tag to the
            // last closing tag on the same line.
            string tdInfoText = xmlText;
            // Only comments made up of whitespace, backslash, ampersand, period, hash, word
            // characters, semicolon and slash are removed; a comment holding any other character,
            // such as a hyphen, stays in the text.
            tdInfoText = Regex.Replace(tdInfoText, "<!--[\\s\\\\\\&\\.\\#\\w\\d\\;\\/]*-->", string.Empty, RegexOptions.Multiline);
            tdInfoText = Regex.Replace(tdInfoText, "<webdings.*/\\s*webdings\\s*>", string.Empty, RegexOptions.Multiline);
            tdInfoText = Regex.Replace(tdInfoText, "<c_blau.*/\\s*c_blau\\s*>", string.Empty, RegexOptions.Multiline);
            // Link tags are dropped while the linked text stays; an href with characters other
            // than digits, word characters, whitespace, period and colon does not match and the
            // tag remains.
            tdInfoText = Regex.Replace(tdInfoText, "<qv\\s*href\\s*=\\s*\"[\\d\\w\\s.:]*\"\\s*>", string.Empty, RegexOptions.Multiline);
            tdInfoText = Regex.Replace(tdInfoText, "</\\s*qv\\s*>", string.Empty, RegexOptions.Multiline);
            tdInfoText = Regex.Replace(tdInfoText, "<txt_r.*/\\s*txt_r\\s*>", string.Empty, RegexOptions.Multiline);
            tdInfoText = Regex.Replace(tdInfoText, "<symlenze.*/\\s*symlenze\\s*>", string.Empty, RegexOptions.Multiline);
            tdInfoText = Regex.Replace(tdInfoText, "<\\s*index.*\\/>", string.Empty, RegexOptions.Multiline);

            tdInfoText = Regex.Replace(tdInfoText, "<a\\s*href\\s*=\\s*\"[\\d\\w\\s:.]*\">", string.Empty, RegexOptions.Multiline);
            tdInfoText = Regex.Replace(tdInfoText, "</\\s*a\\s*>", string.Empty, RegexOptions.Multiline);

            // Empty txt pairs are removed before txt tags are converted, so they add no paragraph
            // break.
            tdInfoText = Regex.Replace(tdInfoText, "<\\s*txt\\s*>\\s*</\\s*txt\\s*>", string.Empty, RegexOptions.Multiline);
            tdInfoText = Regex.Replace(tdInfoText, "<\\s*b\\s*>", string.Empty, RegexOptions.Multiline);
            tdInfoText = Regex.Replace(tdInfoText, "</\\s*b\\s*>", string.Empty, RegexOptions.Multiline);
            tdInfoText = Regex.Replace(tdInfoText, "<\\s*i\\s*>", string.Empty, RegexOptions.Multiline);
            tdInfoText = Regex.Replace(tdInfoText, "</\\s*i\\s*>", string.Empty, RegexOptions.Multiline);
            // Superscript and subscript become RTF-style groups: a sup element holding 2 turns
            // into '{\super 2} '.
            tdInfoText = Regex.Replace(tdInfoText, "<\\s*sup\\s*>", @"{\super ", RegexOptions.Multiline);
            tdInfoText = Regex.Replace(tdInfoText, "</\\s*sup\\s*>", @"} ", RegexOptions.Multiline);
            tdInfoText = Regex.Replace(tdInfoText, "<\\s*sub\\s*>", @"{\sub ", RegexOptions.Multiline);
            tdInfoText = Regex.Replace(tdInfoText, "</\\s*sub\\s*>", @"} ", RegexOptions.Multiline);
            // The two symbol elements with the shown characters are replaced by plain ASCII
            // strings; other symbol contents are left untouched.
            tdInfoText = Regex.Replace(tdInfoText, "<\\s*symbol\\s*>\\s*≥\\s*</\\s*symbol\\s*>", ">=", RegexOptions.Multiline);
            tdInfoText = Regex.Replace(tdInfoText, "<\\s*symbol\\s*>\\s*½\\s*</\\s*symbol\\s*>", "=", RegexOptions.Multiline);

            // Each txt element becomes a paragraph ending in '\par ', a list item starts with
            // '\bullet ' and a sub-list item with '\tab\bullet '; backslashes are literal in .NET
            // replacement strings, so these reach the result as written.
            tdInfoText = Regex.Replace(tdInfoText, "<\\s*txt\\s*>", string.Empty, RegexOptions.Multiline);
            tdInfoText = Regex.Replace(tdInfoText, "</\\s*txt\\s*>", "\\par ", RegexOptions.Multiline);
            tdInfoText = Regex.Replace(tdInfoText, "<\\s*li\\s*>", "\\bullet ", RegexOptions.Multiline);
            tdInfoText = Regex.Replace(tdInfoText, "</\\s*li\\s*>", "\\par ", RegexOptions.Multiline);
            tdInfoText = Regex.Replace(tdInfoText, "<\\s*li_upkt\\s*>", "\\tab\\bullet ", RegexOptions.Multiline);
            tdInfoText = Regex.Replace(tdInfoText, "</\\s*li_upkt\\s*>", "\\par ", RegexOptions.Multiline);

            // Entities are decoded only after all tag patterns have run, so angle brackets that
            // were text in the XML are never removed as tags; other entities such as &amp; stay
            // encoded.
            tdInfoText = Regex.Replace(tdInfoText, "&lt;", "<", RegexOptions.Multiline);
            tdInfoText = Regex.Replace(tdInfoText, "&gt;", ">", RegexOptions.Multiline);
            // Any tag not handled above stays in the returned string.
            tdInfoText = Regex.Replace(tdInfoText, "<\\s*pfeil\\s*/>", "->", RegexOptions.Multiline);

            return tdInfoText;
        }

        /// <summary>
        /// Gets the device types encoded by the values of the current tdinfo node.
        /// </summary>
        /// <param name="productline">The productline.</param>
        /// <param name="deviceList">An array with the device types.</param>
        /// <param name="collection">The attributes collection from the tdinfo node.</param>
        /// <returns>The hasInfo flag.</returns>
        private static bool GetDeviceList(string productline, out List<string> deviceList, XmlAttributeCollection collection)
        {
            // The out list is always assigned, so a false result always comes with an empty list.
            deviceList = new List<string>();
            // The strategy for the product line supplies a map from attribute names to encoded
            // device types; without a strategy no device can be found.
            var strategy = HelpManagerStrategyProvider.DeviceHintsStrategy(productline);

            if (strategy == null)
            {
                return false;
            }

            var dict = strategy.TDInfoDeviceTypeDictionary;

            // read/fill-in the deviceList field regarding the attributes values
            bool hasInfo;
            // For each mapped attribute present on the node whose value parses as true, the mapped
            // encoded type is added; bool.TryParse accepts any letter case and surrounding spaces,
            // while 'false', '1' or an absent attribute add nothing.
            foreach (string device in dict.Keys)
            {
                if (collection[device] != null && bool.TryParse(collection[device].Value, out hasInfo))
                {
                    if (hasInfo)
                    {
                        deviceList.Add(dict[device]);
                    }
                }
            }

            // Example: with two mapped attributes set to 'true' and 'false', the list holds one
            // encoded type and the result is true.
            return deviceList.Count > 0;
        }

        #region GetHintFile

        /// <summary>
        /// Returns the TDInfo hint file for the requested product line.
        /// </summary>
        /// <param name="productline">The requested product line.</param>
        /// <returns>The existing hint file.</returns>
        public static FileInfo GetHintFile(string productline)
        {
            // fileEn and fileDe keep the last matching module across all matching manifests and
            // are used only when no current-culture file is found.
            FileInfo fileEn = null;
            FileInfo fileDe = null;
            FileInfo fileCurrentCulture = null;
            bool currentCultureFound = false;
            // This ending has no leading period, unlike the application-folder search, so for
            // German any module name ending in "de.xml" matches.
            string fileEnding = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName + ".xml";

            // A file in the application's help folder takes precedence over every package.
            fileCurrentCulture = GetTdInfoFileFromAppFolder(productline);

            if (fileCurrentCulture != null)
            {
                return fileCurrentCulture;
            }

            try
            {
                var moduleRepositoryAccess = SystemManager.GetService<IModuleRepositoryAccess>();
                var packageManifests = moduleRepositoryAccess.GetInstalledPackages(HelpContentTypePackages);

                foreach (var manifest in packageManifests)
                {
                    // Only manifests whose HelpType is ParameterHints and whose ProductFamily
                    // equals the product line, compared case-sensitively, are searched.
                    if (manifest == null ||
                        !manifest.Properties.Contains("HelpType") ||
                        !manifest.Properties.Contains("ProductFamily") ||
                        !"ParameterHints".Equals(manifest.Properties["HelpType"]) ||
                        !productline.Equals(manifest.Properties["ProductFamily"]))
                    {
                        continue;
                    }

                    // Found a matching Manifest
                    var moduleRepository = SystemManager.GetService<IModuleRepository>();

                    foreach (var module in manifest.Modules)
                    {
                        // get file for the culture
                        var file = moduleRepository.GetModuleFileSystemInfo(manifest, module.Name) as FileInfo;
                        // The first module matching the current culture ends this loop and,
                        // through currentCultureFound, the manifest loop too; since this check
                        // comes first, under an English or German UI culture that language's file
                        // is taken directly.
                        if (file != null && file.Name.EndsWith(fileEnding, StringComparison.OrdinalIgnoreCase))
                        {
                            fileCurrentCulture = file;
                            currentCultureFound = true;
                            break;
                        }

                        // get file for english
                        if (file != null && file.Name.EndsWith("en.xml", StringComparison.OrdinalIgnoreCase))
                        {
                            fileEn = file;
                        }

                        // get file for german
                        if (file != null && file.Name.EndsWith("de.xml", StringComparison.OrdinalIgnoreCase))
                        {
                            fileDe = file;
                        }
                    }

                    if (currentCultureFound)
                    {
                        break;
                    }
                }

                // English is preferred over German; with neither, fileCurrentCulture is still null
                // from the application-folder search and null is returned.
                if (!currentCultureFound)
                {
                    // first search fallback
                    if (fileEn != null)
                    {
                        fileCurrentCulture = fileEn;
                    }
                    else if (fileDe != null)
                    {
                        fileCurrentCulture = fileDe;
                    }
                }

                return fileCurrentCulture;
            }
            catch
            {
                // Any exception from the package services is traced without its details and ends
                // in a null result.
                var tracing = SystemManager.GetTracing(typeof(TDInfoReader));
                tracing.Error("Error - Reading TDInfoFile from Packages.");
            }

            return null;
        }

        /// <summary>
        /// Gets the data from hint files in the application folders.
        /// </summary>
        /// <param name="productline">The product line.</param>
        /// <returns>The hint file.</returns>
        private static FileInfo GetTdInfoFileFromAppFolder(string productline)
        {
            // get the data from the 'Help' subfolder of the application folder
            try
            {
                // The help folder lies directly below the application directory, with no
                // product-line subfolder.
                var configService = SystemManager.GetService<Lanrovel.Services.Configuration.IConfiguration>();
                var appFolder = configService.GetValue("ApplicationDirectory", null);
                var helpDirectory = Path.Combine(appFolder, "help");

                // Search order for product line P under a French UI culture:
                // help\PParameterListInfo.fr.xml, then its .en and .de variants, then
                // help\P.fr.xml, P.en.xml and P.de.xml, joined with a literal backslash; the first
                // existing file is returned.
                var fileEnding = "." + CultureInfo.CurrentUICulture.TwoLetterISOLanguageName + ".xml";

                // first search for an hint file for the current culture
                if (File.Exists(helpDirectory + "\\" + productline + "ParameterListInfo" + fileEnding))
                {
                    return new FileInfo(helpDirectory + "\\" + productline + "ParameterListInfo" + fileEnding);
                }

                // second search file with english content
                if (File.Exists(helpDirectory + "\\" + productline + "ParameterListInfo.en.xml"))
                {
                    return new FileInfo(helpDirectory + "\\" + productline + "ParameterListInfo.en.xml");
                }

                // third search file with deutsch content
                if (File.Exists(helpDirectory + "\\" + productline + "ParameterListInfo.de.xml"))
                {
                    return new FileInfo(helpDirectory + "\\" + productline + "ParameterListInfo.de.xml");
                }

                // forth search with the 'old' file name
                if (File.Exists(helpDirectory + "\\" + productline + fileEnding))
                {
                    return new FileInfo(helpDirectory + "\\" + productline + fileEnding);
                }

                if (File.Exists(helpDirectory + "\\" + productline + ".en.xml"))
                {
                    return new FileInfo(helpDirectory + "\\" + productline + ".en.xml");
                }

                if (File.Exists(helpDirectory + "\\" + productline + ".de.xml"))
                {
                    return new FileInfo(helpDirectory + "\\" + productline + ".de.xml");
                }

                return null;
            }
            catch (Exception)
            {
                // Exceptions, such as from the configuration service or from building the path,
                // are traced and give null, so GetHintFile goes on to the packages.
                var tracing = SystemManager.GetTracing(typeof(TDInfoReader));
                tracing.Error("Error - Reading TDInfoFile from application directory.");
            }

            return null;
        }

        #endregion
    }
}
