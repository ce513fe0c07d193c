using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Lanrovel.Engineering;
using Lanrovel.Implementations.HelpManager.FileReading;
using Lanrovel.Model.Device;
using Lanrovel.Model.Parameter;
using Lanrovel.Services.Device;
using Lanrovel.Services.HelpManager.Strategies;
using Lanrovel.Services.Parameter;

namespace Lanrovel.Implementations.HelpManager.Datastore
{
    /// <summary>
    /// dictionary for reading and mapping code parameter data (Hint files or TDInfo) to parameter helptextstrings
    /// </summary>
    [SuppressMessage("Maintainability", "CA1506:AvoidExcessiveClassCoupling",
        Justification = "This class is complex in functionality, therefore coupling is rather high.")]
    internal class CodeParameterTooltipDictionary
    {
        /// <summary>
        /// single instance
        /// </summary>
        private static CodeParameterTooltipDictionary _instance;
        /// <summary>
        /// trace object for this class
        /// </summary>
        private readonly ITracing _tracing;
        /// <summary>
        /// instance of description manger
        /// </summary>
        private IDescriptionManager _descriptionManager;
        /// <summary>
        /// instance of parameter manger
        /// </summary>
        private IParameterManager _parameterManager;
        /// <summary>
        /// container for processed product lines
        /// </summary>
        private readonly List<string> _loadedProductLines = new List<string>();
        /// <summary>
        /// dictionary for adding helptextstring with parameter key string key (`xxxxyyy) and dictionary key string (productlinexxx) to be able to find strings for differenct devices.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> _toolTipDictionary =
            new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// private, because singleton pattern
        /// </summary>
        private CodeParameterTooltipDictionary()
        {
            _tracing = SystemManager.GetTracing(this);
        }
        
        /// <summary>
        /// Gets singleton instance.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes",
            Justification = "Reviewed. Suppression is OK here.")]
        public static CodeParameterTooltipDictionary Instance
        {
            // The instance is created on first access, and the tracing object is obtained at that
            // time.
            get { return _instance ?? (_instance = new CodeParameterTooltipDictionary()); }
        }
        
        private IDescriptionManager DescriptionManager
        {
            get
            {
                try
                {
                    // The service is looked up only after SystemManager is initialized. While the
                    // lookup yields null, the field stays null and the lookup is repeated on the
                    // next access.
                    if (_descriptionManager == null && SystemManager.IsInitialized)
                    {
                        _descriptionManager = SystemManager.GetService<IDescriptionManager>();
                        _tracing.Debug(_descriptionManager == null
                            ? "CodeParameterTooltipDictionary._descriptionManger == null" :
                            "CodeParameterTooltipDictionary._descriptionManger initialized.");
                    }
                }
                catch (Exception ex)
                {
                    // Failures are traced and swallowed, so the property returns null and
                    // GetHelpString returns an empty string instead of throwing.
                    _tracing.Exception(
                        ">>> >>> EXCEPTION: Initializing property CodeParameterTooltipDictionary.DescriptionManager failed.",
                        ex);
                }
                return _descriptionManager;
            }
        }

        private IParameterManager ParameterManager
        {
            get
            {
                try
                {
                    // This is the same lazy lookup as DescriptionManager: a null result is retried
                    // on the next access.
                    if (_parameterManager == null && SystemManager.IsInitialized)
                    {
                        _parameterManager = SystemManager.GetService<IParameterManager>();
                    }
                }
                catch (Exception ex)
                {
                    _tracing.Exception(
                        ">>> >>> EXCEPTION: Initializing property CodeParameterTooltipDictionary.ParameterManager failed.",
                        ex);
                }
                return _parameterManager;
            }
        }

        /// <summary>
        /// looks up for help in the own dictionaries
        /// </summary>
        /// <param name="codeParameter">the code parameter to look for</param>
        /// <returns>helptext string or empty string</returns>
        public string GetHelpString(ICodeParameter codeParameter)
        {
            // Both services are needed to resolve the device and its encoded type. Without either,
            // no help is offered.
            if (ParameterManager == null)
            {
                return string.Empty;
            }

            if (DescriptionManager == null)
            {
                return string.Empty;
            }

            try
            {
                var device = ParameterManager.GetDevice(codeParameter);
                // If GetDescription returns null, or its Identity is null, reading EncodedType
                // throws. The catch below then turns that into an empty string.
                var deviceEncodedType = DescriptionManager.GetDescription(device).Identity.EncodedType;

                //first try Hint file
                var helpString = ReadHelpStringFromHintFile(device, deviceEncodedType, codeParameter);

                // An empty hint text counts the same as null and falls back to the TDInfo data.
                // That lookup uses the raw code and subcode, with no module offset.
                if (string.IsNullOrEmpty(helpString))            // else try pre-processored TDI/names file(s)
                {
                    // return helpstring
                    helpString = ReadHelpStringFromTdInfo(deviceEncodedType, codeParameter.Code,
                        codeParameter.SubCode);
                }

                return helpString;
            }
            catch (Exception ex)
            {
                // Every failure ends in an empty string, so a missing tooltip never raises an
                // exception to the caller.
                _tracing.Exception(">>> >>> EXCEPTION: GetHelpString failed.", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// creates a key string from the code and subcode of a code parmater
        /// </summary>
        /// <param name="code">product code</param>
        /// <param name="subCode">subcode</param>
        /// <returns>string with 6 dgits</returns>
        static public string CreateParameterKeyString(int code, int subCode)
        {
            try
            {
                // now build the string with 0 padding.			
                return string.Format(CultureInfo.InvariantCulture, "{0:D3}{1:D3}", code, subCode);
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Creates the key string for tdinfo (Merges the prduct line and the device type).
        /// </summary>
        /// <param name="encodedType">type of the encoded.</param>
        /// <returns>key string for dictionary</returns>
        private string CreateDictionaryKeyStringForTdInfo(string encodedType)
        {
            // This returns an empty string when no strategy exists for the encoded type, or when
            // the strategy yields an empty product line or device type.
            var strategy = HelpManagerStrategyProvider.DeviceHintsStrategy(encodedType);
            if (strategy == null)
            {
                _tracing.Info(String.Format(CultureInfo.InvariantCulture,
                    "HelpManager: no strategy for device found (encoded type: {0})", encodedType));
                return string.Empty;
            }

            var productLine = strategy.GetProductLine(encodedType);
            var deviceType = strategy.GetTDInfoDeviceType(encodedType);

            return CreateDictionaryKeyString(productLine, deviceType);
        }

        /// <summary>
        /// Creates the dictionary key string from product line and device type.
        /// </summary>
        /// <param name="productLine">The product line.</param>
        /// <param name="deviceType">Type of the device.</param>
        /// <returns>key string for dictionary</returns>
        public static string CreateDictionaryKeyString(string productLine, string deviceType)
        {
            if (string.IsNullOrEmpty(productLine) || string.IsNullOrEmpty(deviceType))
            {
                return string.Empty;
            }

            // The two parts are joined with no separator. An empty part yields an empty key, which
            // the TDInfo lookup treats as having no data.
            return string.Format(CultureInfo.InvariantCulture, "{0}{1}", productLine, deviceType);
        }

        /// <summary>
        /// reads the help string from the TdInfo to dictionary url
        /// </summary>
        /// <param name="encodedType">Type of the encoded.</param>
        /// <param name="code">code</param>
        /// <param name="subcode">subcode</param>
        /// <returns>helpstring or emptystring</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
       Justification = "Method does not exceed acceptable level of complexity due to the actual architecture with a nice caching strategy.")]
        private string ReadHelpStringFromTdInfo(string encodedType, int code, int subcode)
        {
            var strategy = HelpManagerStrategyProvider.DeviceHintsStrategy(encodedType);
            if (strategy == null)
            {
                _tracing.Info(String.Format(CultureInfo.InvariantCulture,
                    "HelpManager: no strategy for device found (encoded type: {0})", encodedType));
                return string.Empty;
            }

            // TDInfo entries are found under the product line plus the TDInfo device type. That
            // key can differ from the one built from GetEncodedTypeForHint in the hint file
            // lookup.
            var dictionaryKeyString = CreateDictionaryKeyStringForTdInfo(encodedType);
            if (string.IsNullOrEmpty(dictionaryKeyString))
            {
                return string.Empty;
            }

            var parameterKeyString = CreateParameterKeyString(code, subcode);

             // load data if dictionary is empty
            var productLine = strategy.GetProductLine(encodedType);
            if (_toolTipDictionary.Count == 0 && _loadedProductLines.Count == 0 && !LoadProductLineToDictionary(productLine))
            {
                return string.Empty;                
            }

            // load data if loaded product lines doesnt contain this product line                
            if ((_loadedProductLines.Count == 0 || !_loadedProductLines.Contains(productLine))
                && !LoadProductLineToDictionary(productLine))
            {
                return string.Empty;
            }

            if (_toolTipDictionary != null && _toolTipDictionary.ContainsKey(dictionaryKeyString))
            {
                var helptextDictionary = _toolTipDictionary[dictionaryKeyString];

                if (helptextDictionary != null)
                {
                    string helpText;

                    if (helptextDictionary.TryGetValue(parameterKeyString, out helpText))
                    {
                        return helpText;
                    }

                    // When the exact subcode has no entry, the entry for subcode 0 of the same
                    // code is used.
                    var parameterKeyStringWithoutSubCode = CreateParameterKeyString(code, 0);

                    if (helptextDictionary.TryGetValue(parameterKeyStringWithoutSubCode, out helpText))
                    {
                        return helpText;
                    }
                }
            }

            return string.Empty;
        }


        /// <summary>
        /// reads help string from hint file.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="deviceEncodedType">Type of the device encoded.</param>
        /// <param name="codeParameter">The code parameter.</param>
        /// <returns>helptestring</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
        Justification = "Method does not exceed acceptable level of complexity due to the actual architecture with a nice caching strategy.")]
        private string ReadHelpStringFromHintFile(IDevice device, string deviceEncodedType, ICodeParameter codeParameter)
        {
            var strategy = HelpManagerStrategyProvider.DeviceHintsStrategy(deviceEncodedType);
            if (strategy == null)
            {
                _tracing.Info(String.Format(CultureInfo.InvariantCulture,
                    "HelpManager: no strategy for device found (encoded type: {0})", deviceEncodedType));
                return string.Empty;
            }

            var productLine = strategy.GetProductLine(deviceEncodedType);
            // The hint key uses the type the strategy derives from the device and parameter, not
            // the TDInfo device type.
            var typeForHint = strategy.GetEncodedTypeForHint(device, codeParameter);
            var dictionaryKeyString = CreateDictionaryKeyString(productLine, typeForHint);

            // load data if dictionary is empty
            if (_toolTipDictionary.Count == 0 && _loadedProductLines.Count == 0)
            {
                if (!LoadProductLineToDictionary(productLine))
                {
                    return string.Empty;
                }
            }

            // load data if loaded product lines doesnt contain this product line                
            if (_loadedProductLines.Count == 0 || !_loadedProductLines.Contains(productLine))
            {
                if (!LoadProductLineToDictionary(productLine))
                {
                    return string.Empty;
                }
            }

            if (_toolTipDictionary != null && _toolTipDictionary.ContainsKey(dictionaryKeyString))
            {
                var helptextDictionary = _toolTipDictionary[dictionaryKeyString];

                if (helptextDictionary != null)
                {
                    // The module offset is only requested once a dictionary exists for this device
                    // key.
                    var moduleOffset = strategy.GetModuleOffset(device, codeParameter);

                    string helpText;
                    // Keys are tried from most to least specific: the code minus the module offset
                    // with its subcode, then the same code with subcode 0, then the raw code with
                    // its subcode, then the raw code with subcode 0. Example: code 105, offset 100
                    // and subcode 2 try "005002", "005000", "105002", "105000".
                    var hintKeysWithoutModuleOffsetWithSubCode = CreateParameterKeyString(codeParameter.Code - moduleOffset, codeParameter.SubCode);

                    if (helptextDictionary.TryGetValue(hintKeysWithoutModuleOffsetWithSubCode, out helpText))
                    {
                        return helpText;
                    }

                    var hintKeysWithoutModuleOffsetWithoutSubCode = CreateParameterKeyString(codeParameter.Code - moduleOffset, 0);

                    if (helptextDictionary.TryGetValue(hintKeysWithoutModuleOffsetWithoutSubCode, out helpText))
                    {
                        return helpText;
                    }

                    var hintKeysWithModuleOffsetWithSubCode = CreateParameterKeyString(codeParameter.Code, codeParameter.SubCode);

                    if (helptextDictionary.TryGetValue(hintKeysWithModuleOffsetWithSubCode, out helpText))
                    {
                        return helpText;
                    }

                    var hintKeysWithModuleOffsetWithoutSubCode = CreateParameterKeyString(codeParameter.Code, 0);

                    if (helptextDictionary.TryGetValue(hintKeysWithModuleOffsetWithoutSubCode, out helpText))
                    {
                        return helpText;
                    }

                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Loads the specified product line to the dictionary of product line.
        /// </summary>
        /// <param name="productline">The product line to load.</param>
        /// <returns>true if file was successfully loaded</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods",
        Justification = "method was reviewed and suppression is OK here")]
        private bool LoadProductLineToDictionary(string productline)
        {
          // The product line is recorded before either file is read, so a product line whose load
          // fails is not read again. Later calls return true, and lookups for it simply find no
          // entry.
          if (!_loadedProductLines.Contains(productline))
          {
            _loadedProductLines.Add(productline);

            // Hint file data is tried first. The TDInfo file is read only when the hint file
            // reader returns false, because || stops at the first true result.
            return LoadDataFromHintFile(productline) || LoadDataFromTdInfo(productline);
          }

          return true;
        }

        /// <summary>
        /// Loads the data from hint file to the dictionary.
        /// </summary>
        /// <param name="productline">The product line.</param>
        /// <returns>true if file successfully loaded</returns>
        private bool LoadDataFromHintFile(string productline)
        {
            return ParameterHintFileReader.Instance.ReadDataToCodeParameterDictionary(productline, _toolTipDictionary);
        }

        /// <summary>
        /// Loads the data from TDInfo file to the dictionary.
        /// </summary>
        /// <param name="productline">The product line.</param>
        /// <returns>true if file successfully loaded</returns>
        private bool LoadDataFromTdInfo(string productline)
        {
            var instance = TDInfoReader.Instance;
            var tdInfoFile = TDInfoReader.GetHintFile(productline);

            // A product line without an existing TDInfo file counts as not loaded.
            if (tdInfoFile == null || !tdInfoFile.Exists)
            {
                return false;
            }

            // The shared reader is pointed at this product line's file right before reading, so
            // each read uses the file for the requested product line.
            instance.TDInfoFile = tdInfoFile;

            return instance.ReadDataToCodeParameterDictionary(productline, _toolTipDictionary);
        }
    }
}
