using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Lanrovel.Engineering;
using Lanrovel.Implementations.HelpManager.FileReading;
using Lanrovel.Model.Parameter;
using Lanrovel.Services.Device;
using Lanrovel.Services.HelpManager.Strategies;
using Lanrovel.Services.Parameter;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.HelpManager.Datastore
{
	 /// <summary>
	 /// This is the tooltip store for index parameters. It works like
	 /// CodeParameterTooltipDictionary, with the same keys (at least three index digits and three
	 /// subindex digits), and a numeric TId takes precedence over index and subindex.
	 /// </summary>
	 [SuppressMessage("Maintainability", "CA1506:AvoidExcessiveClassCoupling",
        Justification = "Will be solved in 3.5.")]
    internal class IndexParameterTooltipDictionary
    {
		 /// <summary>
        /// Singleton instance
        /// </summary>
        private static IndexParameterTooltipDictionary instance;
        

        /// <summary>
        /// trace object for this class
        /// </summary>
        private readonly ITracing _tracing;

        /// <summary>
        /// instance of description manager
        /// </summary>
        private IDescriptionManager _descriptionManager;
        /// <summary>
        /// instance of parameter manger
        /// </summary>
        private IParameterManager _parameterManager;

        /// <summary>
        /// A product line listed here is never loaded again, whether or not its load succeeded.
        /// </summary>
        private readonly List<string> _loadedProductLines = new List<string>();
        /// <summary>
        /// dictionary for adding helptextstring with parameter key string key (`xxxxyyy) and dictionary key string (productlinexxx) to be able to find strings for differenct devices.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> _toolTipDictionary =
            new Dictionary<string, Dictionary<string, string>>();
      
        IndexParameterTooltipDictionary()
        {
            _tracing = SystemManager.GetTracing(this);
        }
		

		/// <summary>
        /// Gets singleton instance.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes",
            Justification = "Reviewed. Suppression is OK here.")]
        public static IndexParameterTooltipDictionary Instance
        {
            // The instance is created on first access, and the tracing object is obtained at that
            // time.
            get { return instance ?? (instance = new IndexParameterTooltipDictionary()); }        }

        // private methods
        // ---------------
        private IDescriptionManager DescriptionManager
        {
            get
            {
                try
                {
                    // The service is looked up only after SystemManager is initialized. A null
                    // result leaves the field null, so the lookup is repeated on the next access.
                    if (_descriptionManager == null && SystemManager.IsInitialized)
                    {
                        _descriptionManager = SystemManager.GetService<IDescriptionManager>();
                        _tracing.Debug(_descriptionManager == null ? "IndexParamterTooltipDictionary._descriptionManger == null (2)" : "IndexParamterTooltipDictionary._descriptionManger initialized.(2)");
                    }
                }
                catch (Exception ex)
                {
                    // Failures are traced and swallowed, so the property returns null and
                    // GetHelpString returns an empty string.
                    _tracing.Exception(">>> >>> EXCEPTION: Initializing property IndexParameterTooltipDictionary.DescriptionManager failed.(2)", ex);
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
                    _tracing.Exception(">>> >>> EXCEPTION: Initializing property IndexParameterTooltipDictionary.ParameterManager failed.",
                        ex);
                }
                return _parameterManager;
            }
        }
        /// <summary>
        /// Gets the help string.
        /// </summary>
        /// <param name="indexParameter">The index parameter.</param>
        /// <returns>help string or empty string</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
       Justification = "Method will catch exception if helpstring load fails in general, because then TDInfo cannot be used for help.")]
        public string GetHelpString(IIndexParameter indexParameter)
        {
            try
            {
                // Both services are needed to resolve the device and its encoded type. Without
                // either, no help is offered.
                if (DescriptionManager == null)
                {
                    return string.Empty;
                }

                if (ParameterManager == null)
                {
                    return string.Empty;
                }

                var device = ParameterManager.GetDevice(indexParameter);
                // If GetDescription returns null, or its Identity is null, reading EncodedType
                // throws. The catch below then returns an empty string.
                var deviceEncodedType = DescriptionManager.GetDescription(device).Identity.EncodedType;

                //first try Hint file
                var helpString = ReadHelpStringFromHintFile(device, deviceEncodedType, indexParameter);

                // An empty hint text counts the same as null and leads to the TDInfo data.
                if (string.IsNullOrEmpty(helpString))            // else try pre-processored TDI/names file(s)
                {
                    // return helpstring
                    int tId;
                    // The TDInfo fallback mirrors the hint lookup. A numeric TId is used with
                    // subindex 0; otherwise the raw index and subindex are used, with no module
                    // offset.
                    if (Int32.TryParse(indexParameter.TId, out tId))
                    {
                        return ReadHelpStringFromTdInfo(deviceEncodedType, tId, 0);
                    }
                    return ReadHelpStringFromTdInfo(deviceEncodedType, indexParameter.Index, indexParameter.SubIndex);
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
        /// Creates the parameter key string.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="subIndex">The sub index.</param>
        /// <returns>key string </returns>
        private static string CreateParameterKeyString(int index, int subIndex)
        {
            try
            {
                // now build the string with 0 padding.			
                return string.Format(CultureInfo.InvariantCulture, "{0:D3}{1:D3}", index, subIndex);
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
        private static string CreateDictionaryKeyString(string productLine, string deviceType)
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
        /// Reads the help string from tdinfo.
        /// </summary>
        /// <param name="encodedType">Type of the encoded.</param>
        /// <param name="index">The code.</param>
        /// <param name="subIndex">The sub code.</param>
        /// <returns>helpstring or empty string</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
        Justification = "Method does not exceed acceptable level of complexity due to the actual architecture with a nice caching strategy.")]
 
        private string ReadHelpStringFromTdInfo(string encodedType, int index, int subIndex)
        {
            var strategy = HelpManagerStrategyProvider.DeviceHintsStrategy(encodedType);
            if (strategy == null)
            {
                _tracing.Info(String.Format(CultureInfo.InvariantCulture,
                    "HelpManager: no strategy for device found (encoded type: {0})", encodedType));
                return string.Empty;
            }

            // TDInfo entries are found under the product line plus the TDInfo device type, which
            // can differ from the hint key built from GetEncodedTypeForHint.
            var dictionaryKeyString = CreateDictionaryKeyStringForTdInfo(encodedType);
            if (string.IsNullOrEmpty(dictionaryKeyString))
            {
                return string.Empty;
            }

            var parameterKeyString = CreateParameterKeyString(index, subIndex);

            //load data if dictionary is empty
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
                    // When the exact subindex has no entry, the entry for subindex 0 of the same
                    // index is used.
                    var parameterKeyStringWithoutSubIndex = CreateParameterKeyString(index, 0);

                    if (helptextDictionary.TryGetValue(parameterKeyStringWithoutSubIndex, out helpText))
                    {
                        return helpText;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads the help string from hint file.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="deviceEncodedType">Type of the device encoded.</param>
        /// <param name="indexParameter">The index parameter.</param>
        /// <returns>helpstring or empty string</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
        Justification = "Method does not exceed acceptable level of complexity due to the actual architecture with a nice caching strategy.")]
        private string ReadHelpStringFromHintFile(IDevice device, string deviceEncodedType, IIndexParameter indexParameter)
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
            var typeForHint = strategy.GetEncodedTypeForHint(device, indexParameter);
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
                    string helpText;
                    int tId;
                    // A TId that parses as an integer decides the lookup on its own. A null, empty
                    // or non-numeric TId falls through to the index-based keys.
                    if (Int32.TryParse(indexParameter.TId, out tId))
                    {
                        // For a TId, only subindex 0 is tried. For example, TId "42" looks up
                        // "042000".
                        var hintKeyForTId = CreateParameterKeyString(tId, 0);
                        if (helptextDictionary.TryGetValue(hintKeyForTId, out helpText))
                        {
                            return helpText;
                        }
                        // When the TId key is missing, no index-based key is tried. GetHelpString
                        // then asks the TDInfo data with the same TId.
                        return string.Empty;
                    }
                    else 
                    {
                        // The module offset is only requested when no numeric TId is present and a
                        // dictionary exists for this device key.
                        var moduleOffset = strategy.GetModuleOffset(device, indexParameter);

                        // Without a TId, keys are tried from most to least specific: the index
                        // minus the module offset with its subindex, then the same index with
                        // subindex 0, then the raw index with its subindex, then the raw index
                        // with subindex 0. Example: index 8200, offset 8192 and subindex 1 try
                        // "008001", "008000", "8200001", "8200000".
                        var hintKeysWithoutModuleOffsetWithSubIndex = CreateParameterKeyString(indexParameter.Index - moduleOffset, indexParameter.SubIndex);
                        if (helptextDictionary.TryGetValue(hintKeysWithoutModuleOffsetWithSubIndex, out helpText))
                        {
                            return helpText;
                        }
                        
                        var hintKeysWithoutModuleOffsetWithoutSubIndex = CreateParameterKeyString(indexParameter.Index - moduleOffset, 0);
                        if (helptextDictionary.TryGetValue(hintKeysWithoutModuleOffsetWithoutSubIndex, out helpText))
                        {
                            return helpText;
                        }

                        var hintKeysWithModuleOffsetWithSubIndex = CreateParameterKeyString(indexParameter.Index, indexParameter.SubIndex);
                        if (helptextDictionary.TryGetValue(hintKeysWithModuleOffsetWithSubIndex, out helpText))
                        {
                            return helpText;
                        }
                        
                        var hintKeysWithModuleOffsetWithoutSubIndex = CreateParameterKeyString(indexParameter.Index, 0);
                        if (helptextDictionary.TryGetValue(hintKeysWithModuleOffsetWithoutSubIndex, out helpText))
                        {
                            return helpText;
                        }
                        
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
            // The product line is recorded before either file is read, so a failed load is not
            // repeated. Later calls return true, and lookups find no entry.
            if (!_loadedProductLines.Contains(productline))
            {
                _loadedProductLines.Add(productline);

                // Hint file data is tried first. The TDInfo file is read only when the hint reader
                // returns false, because || stops at the first true result.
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
            // each read uses the requested product line's file.
            instance.TDInfoFile = tdInfoFile;

            return instance.ReadDataToCodeParameterDictionary(productline, _toolTipDictionary);

        }
        
    }
}
