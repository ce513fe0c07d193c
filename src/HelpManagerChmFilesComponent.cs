using System;
using System.Collections.Generic;
using System.Linq;

using Lanrovel.Engineering;
using Lanrovel.Services.HelpManager;
using Lanrovel.Services.HelpManager.Core;
using Lanrovel.Model.Parameter;
using Lanrovel.Services.Parameter;
using Lanrovel.Model.Device;
using Lanrovel.Services.Device;
using System.Windows.Forms;
using System.Globalization;
using Unity;
using Lanrovel.Implementations.HelpManager.Core.FileReading;

namespace Lanrovel.Implementations.HelpManager
{
    /// <summary>
    /// Class derived from the core HelpManagerChmFilesComponent
    /// </summary>
    [Component]
    public class HelpManagerChmFilesComponent : Lanrovel.Implementations.HelpManager.Core.HelpManagerChmFilesComponent, Lanrovel.Services.HelpManager.IHelpManagerChmFiles, Lanrovel.Services.HelpManager.Core.IHelpManagerChmFiles
    {
        /// <summary>
        /// Providers are kept in registration order, and the first one that answers for the
        /// parameter's device with a usable result decides; duplicates are never added.
        /// </summary>
        private readonly List<IHelpApplicationParameterProvider> helpApplicationParameterProviders = new List<IHelpApplicationParameterProvider>();

        /// <summary>
        /// When set, a parameter with no help at all is still reported as handled by
        /// ShowHelp(IParameter), so the product can rely on its own parameter hints instead.
        /// </summary>
        protected bool UsesParameterHints = false;
        /// <summary>
        /// Parameter manager used by this component
        /// </summary>
        [Dependency]
        public IParameterManager ParameterManager
        {
            get;
            set;
        }

        /// <summary>
        /// Description manager used by this component
        /// </summary>
        [Dependency]
        public IDescriptionManager DescriptionManager
        {
            get;
            set;
        }

        #region IHelpManagerChmFiles Members

        /// <summary>
        /// This Method is used to Register a HelpApplicationParameterProvider
        /// </summary>
        /// <param name="helpApplicationParameterProvider">IHelpApplicationParameterProvider</param>
        public void Register(IHelpApplicationParameterProvider helpApplicationParameterProvider)
        {
            // Registering the same provider twice has no effect, so each provider is asked at most
            // once per lookup.
            if (!helpApplicationParameterProviders.Contains(helpApplicationParameterProvider))
            {
                helpApplicationParameterProviders.Add(helpApplicationParameterProvider);   
            }
        }

        /// <summary>
        /// This Method is used to un-register a HelpApplicationParameterProvider
        /// </summary>
        /// <param name="helpApplicationParameterProvider">IHelpApplicationParameterProvider</param>
        public void UnRegister(IHelpApplicationParameterProvider helpApplicationParameterProvider)
        {
            // Unregistering a provider that was never registered is ignored.
            if (helpApplicationParameterProviders.Contains(helpApplicationParameterProvider))
            {
                helpApplicationParameterProviders.Remove(helpApplicationParameterProvider);   
            }
        }

        /// <summary>
        /// Provides right topicID and techApplicationID depending on the selected parameter
        /// </summary>
        /// <param name="parameter">selected parameter</param>
        /// <param name="techApplicationId">technique Application ID for parameter</param>
        /// <param name="topicId">Topic ID for parameter</param>
        /// <returns>returns whether help application exist or does not exist</returns>
        private bool GetHelpApplicationParameterProvider(IParameter parameter, out string techApplicationId, out int topicId)
        {
            techApplicationId = null;
            topicId = 0;
            
            // A provider for the right device that returns no id or a topic id of zero does not
            // stop the search; later providers for the same device are still asked.
            foreach (IHelpApplicationParameterProvider helpProvider in helpApplicationParameterProviders)
            {
                // The device is fetched again for every provider; providers are matched only by
                // reference or equality to that device.
                if (helpProvider.Device == ParameterManager.GetDevice(parameter))
                {
                    techApplicationId = helpProvider.GetTechApplicationId(parameter);
                    topicId = helpProvider.GetTopicId(parameter);
                    // Both parts must be usable: a null tech application id or a topic id of zero
                    // or below counts as no answer.
                    if (techApplicationId != null && topicId > 0)
                    {
                        return true;
                    }
                }
            }
            // On false the out values may still hold what the last matching provider returned, so
            // callers must rely only on the return value.
            return false;
        }


        /// <summary>
        /// Sets Usage of Parameter Hints in current software product
        /// This was added to help software product developer to identify that HelpApplication is missing
        /// </summary>
        /// <param name="bUsesParameterHints">Does current software product Uses parameter hints</param>
        public void SetProductUsesParameterHintFeature(bool bUsesParameterHints)
        {
            UsesParameterHints = bUsesParameterHints;
        }

        /// <summary>
        /// This method check if the document for the given parameter exist
        /// </summary>
        /// <param name="parameter">Parameter</param>
        /// <param name="helpFileSearchPrecision">Indicator if the main help should be shown or fallback to topicId offset default value 0 is used. If enum is set to helppage or projecttree than this method have the same consequences like the method without the helpFileSearchPrecision parameter</param>
        /// <returns>true or false</returns>
        public bool HelpFileExists(IParameter parameter, HelpFileSearchPrecision helpFileSearchPrecision)
        {
            // With PDF help, only Help and HelpPage are answered from the PDF instance; Product
            // and ProjectTree fall through to the device-based search below.
            if (Lanrovel.Engineering.OEMManagement.OEMSettings.HelpAsPDF)
            {
                switch (helpFileSearchPrecision)
                {
                    case HelpFileSearchPrecision.Help:
                        return HelpManagerPDFFilesInstance.MainHelpPDFFileExists();
                    case HelpFileSearchPrecision.HelpPage:
                        return HelpManagerPDFFilesInstance.ProductHelpPDFFileExists();
                }
            }
            else
            {
                // Without PDF help, nothing can be shown unless the main compiled help file for
                // the software product is present, so its absence answers false for every
                // precision before the parameter is even looked at.
                if (IsMainHelpMissing())
                {
                    return false;
                }
                if (helpFileSearchPrecision == HelpFileSearchPrecision.Help)
                {
                    return true;
                }
                // HelpPage succeeds here only when product help was found; otherwise the search
                // continues with the parameter and its device, so a missing product page can still
                // be answered by a device file.
                if (helpFileSearchPrecision == HelpFileSearchPrecision.HelpPage && IsProductHelpFound)
                {
                    return true;
                }
            }
            if (parameter == null)
            {
                return false;
            }
            var device = ParameterManager.GetDevice(parameter);
            if (device == null)
            {
                return false;
            }
            string techApplicationId;
            int dummy;
            // A registered provider that maps the parameter to a tech application with a help file
            // wins over any device file; the topic id from the provider is not needed for an
            // existence check.
            if (GetHelpApplicationParameterProvider(parameter, out techApplicationId, out dummy))
            {
                var helpFileName = Lanrovel.Engineering.OEMManagement.OEMSettings.HelpAsPDF ? PdfFileReader.Instance.GetPDFFileByTechApplicationId(techApplicationId) : ChmFileReader.Instance.GetHelpFileByTechApplicationId(techApplicationId);
                if (!string.IsNullOrEmpty(helpFileName))
                {
                    return true;
                }
            }
            string deviceType = this.GetEncodedType(device);
            if (string.IsNullOrEmpty(deviceType))
            {
                return false;
            }
            // The strategy is chosen by the device's encoded type, so this lookup must come after
            // the empty-type check above.
            bool isModuleParameter = HelpManagerStrategyProvider.DeviceChmStrategy(deviceType).IsModuleParameter(device, parameter);
            string deviceModuleType = HelpManagerStrategyProvider.DeviceChmStrategy(deviceType).GetEncodedTypeForDevice(device, parameter);
            if (Lanrovel.Engineering.OEMManagement.OEMSettings.HelpAsPDF)
            {
                string deviceFileName = PdfFileReader.Instance.GetPDFFileByEncodedType(deviceModuleType);
                bool deviceFileNameOk = !string.IsNullOrEmpty(deviceFileName);
                // ProjectTree is satisfied by the device file alone, even for module parameters.
                if (helpFileSearchPrecision == HelpFileSearchPrecision.ProjectTree)
                {
                    if (deviceFileNameOk)
                    {
                        return true;
                    }
                }

                // For a module parameter under Product precision, only the module's own file
                // counts; a present device file does not turn this into true.
                if (helpFileSearchPrecision == HelpFileSearchPrecision.Product && isModuleParameter)
                {
                    string deviceModuleTypeModule = HelpManagerStrategyProvider.DeviceChmStrategy(deviceType).GetEncodedTypeForDeviceModule(device, parameter);
                    string deviceModuleFileName = PdfFileReader.Instance.GetPDFFileByEncodedType(deviceModuleTypeModule);
                    if (!string.IsNullOrEmpty(deviceModuleFileName))
                    {
                        return true;
                    }
                }
                else if (deviceFileNameOk)
                {
                    return true;
                }
            }
            else
            {
                string deviceFileName = ChmFileReader.Instance.GetHelpFileByEncodedType(deviceModuleType);
                bool deviceFileNameOk = !string.IsNullOrEmpty(deviceFileName);
                // Same rules as the PDF branch above, using compiled help files instead of PDF
                // files.
                if (helpFileSearchPrecision == HelpFileSearchPrecision.ProjectTree)
                {
                    if (deviceFileNameOk)
                    {
                        return true;
                    }
                }

                if (helpFileSearchPrecision == HelpFileSearchPrecision.Product && isModuleParameter)
                {
                    string deviceModuleTypeModule = HelpManagerStrategyProvider.DeviceChmStrategy(deviceType).GetEncodedTypeForDeviceModule(device, parameter);
                    string deviceModuleFileName = ChmFileReader.Instance.GetHelpFileByEncodedType(deviceModuleTypeModule);
                    if (!string.IsNullOrEmpty(deviceModuleFileName))
                    {
                        return true;
                    }
                }
                else if (deviceFileNameOk)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This method check if the document for the given device exist
        /// </summary>
        /// <param name="device">Device</param>
        /// <param name="helpFileSearchPrecision">Indicator if the main help should be shown or fallback to topicId offset default value 0 is used. If enum is set to helppage or projecttree than this method have the same consequences like the method without the helpFileSearchPrecision parameter</param>
        /// <returns>true or false</returns>
        public bool HelpFileExists(IDevice device, HelpFileSearchPrecision helpFileSearchPrecision)
        {
            if (Lanrovel.Engineering.OEMManagement.OEMSettings.HelpAsPDF)
            {
                switch (helpFileSearchPrecision)
                {
                    case HelpFileSearchPrecision.Help:
                        return HelpManagerPDFFilesInstance.MainHelpPDFFileExists();
                    case HelpFileSearchPrecision.HelpPage:
                        return HelpManagerPDFFilesInstance.ProductHelpPDFFileExists();
                }
            }
            else
            {
                if (IsMainHelpMissing())
                {
                    return false;
                }
                if (helpFileSearchPrecision == HelpFileSearchPrecision.Help)
                {
                    return true;
                }
                if (helpFileSearchPrecision == HelpFileSearchPrecision.HelpPage && IsProductHelpFound)
                {
                    return true;
                }
            }
            if (device == null)
            {
                return false;
            }
            // The device file itself is checked first, so true below always means the file exists.
            string deviceType = this.GetEncodedType(device);
            if (string.IsNullOrEmpty(deviceType))
            {
                return false;
            }
            if (Lanrovel.Engineering.OEMManagement.OEMSettings.HelpAsPDF)
            {
                string helpFileName = PdfFileReader.Instance.GetPDFFileByEncodedType(deviceType);

                if (string.IsNullOrEmpty(helpFileName))
                {
                    return false;
                }
            }
            else
            {
                string helpFileName = ChmFileReader.Instance.GetHelpFileByEncodedType(deviceType);
                if (string.IsNullOrEmpty(helpFileName))
                {
                    return false;
                }
            }
            
            // A device file only counts for ProjectTree; for Product the answer is false, because
            // product help belongs to device modules.
            return helpFileSearchPrecision == HelpFileSearchPrecision.ProjectTree;
        }

        /// <summary>
        /// This method check if the document for the given deviceModule exist
        /// </summary>
        /// <param name="deviceModule">DeviceModule</param>
        /// <param name="helpFileSearchPrecision">Indicator if the main help should be shown or fallback to topicId offset default value 0 is used. If enum is set to helppage or projecttree than this method have the same consequences like the method without the helpFileSearchPrecision parameter</param>
        /// <returns>true or false</returns>
        public bool HelpFileExists(IDeviceModule deviceModule, HelpFileSearchPrecision helpFileSearchPrecision)
        {
            if (Lanrovel.Engineering.OEMManagement.OEMSettings.HelpAsPDF)
            {
                switch (helpFileSearchPrecision)
                {
                    case HelpFileSearchPrecision.Help:
                        return HelpManagerPDFFilesInstance.MainHelpPDFFileExists();
                    case HelpFileSearchPrecision.HelpPage:
                        return HelpManagerPDFFilesInstance.ProductHelpPDFFileExists();
                }
            }
            else
            {
                if (IsMainHelpMissing())
                {
                    return false;
                }
                if (helpFileSearchPrecision == HelpFileSearchPrecision.Help)
                {
                    return true;
                }
                if (helpFileSearchPrecision == HelpFileSearchPrecision.HelpPage && IsProductHelpFound)
                {
                    return true;
                }
            }
            if (deviceModule == null)
            {
                return false;
            }
            string deviceModuleType = this.GetEncodedType(deviceModule);
            if (string.IsNullOrEmpty(deviceModuleType))
            {
                return false;
            }
            if (Lanrovel.Engineering.OEMManagement.OEMSettings.HelpAsPDF)
            {
                string helpFileName = PdfFileReader.Instance.GetPDFFileByEncodedType(deviceModuleType);

                if (string.IsNullOrEmpty(helpFileName))
                {
                    return false;
                }
            }
            else
            {
                string helpFileName = ChmFileReader.Instance.GetHelpFileByEncodedType(deviceModuleType);
                if (string.IsNullOrEmpty(helpFileName))
                {
                    return false;
                }
            }
            
            // A device module file counts for both Product and ProjectTree precision.
            return helpFileSearchPrecision == HelpFileSearchPrecision.Product || helpFileSearchPrecision == HelpFileSearchPrecision.ProjectTree;
        }
        
        /// <summary>
        /// Shows the specific help topic pages following the help topic page context hierarchy, beginning
        /// with the help page from the parameter attributes (view specific help context) followed
        /// by the help page from the device specific help topic page context.
        /// </summary>
        /// <param name="parameter">The parameter to be used to retrieve the help topic page context.</param>
        /// <returns><c>true</c>, if any entry in the help context hierarchy belonging to the selected parameter could be
        /// shown, otherwise <c>false</c>.</returns>
        public bool ShowHelp(IParameter parameter)
        {
            if (parameter == null)
            {
                return false;
            }
            var device = ParameterManager.GetDevice(parameter);
            if (device == null)
            {
                return false;
            }
            string techApplicationId;
            int topicId;
            string appSpecificHelpPage = null;
            // The provider's topic id is used when a provider answers; otherwise the topic comes
            // from the parameter's own TId, index or code.
            if (GetHelpApplicationParameterProvider(parameter, out techApplicationId, out topicId))
            {
                appSpecificHelpPage =  Lanrovel.Engineering.OEMManagement.OEMSettings.HelpAsPDF ? PdfFileReader.Instance.GetPDFFileByTechApplicationId(techApplicationId) : ChmFileReader.Instance.GetHelpFileByTechApplicationId(techApplicationId);
            }
            else 
            {
                topicId = GetTopicIdFromParameter(parameter);
            }
            bool appSpecificInfoFound = !string.IsNullOrEmpty(appSpecificHelpPage);
            bool deviceSpecificHelpPageFound = false;
            bool moduleSpecificHelpPageFound = false;
            string moduleSpecificHelpTarget = string.Empty;
            string deviceSpecificHelpPage = string.Empty;
            string deviceType = this.GetEncodedType(device);
            
            
            if (!string.IsNullOrEmpty(deviceType))
            {
                string deviceModuleType = HelpManagerStrategyProvider.DeviceChmStrategy(deviceType).GetEncodedTypeForDevice(device, parameter);
                deviceSpecificHelpPage = Lanrovel.Engineering.OEMManagement.OEMSettings.HelpAsPDF ? PdfFileReader.Instance.GetPDFFileByEncodedType(deviceModuleType) : ChmFileReader.Instance.GetHelpFileByEncodedType(deviceModuleType);
                deviceSpecificHelpPageFound = !string.IsNullOrEmpty(deviceSpecificHelpPage);
                
                var isModuleParameter = HelpManagerStrategyProvider.DeviceChmStrategy(deviceType).IsModuleParameter(device, parameter);
                // Only module parameters get a module file; for others moduleSpecificHelpTarget
                // stays empty and never wins below.
                if (isModuleParameter)
                {
                    string moduleType = HelpManagerStrategyProvider.DeviceChmStrategy(deviceType).GetEncodedTypeForDeviceModule(device, parameter);
                    moduleSpecificHelpTarget = Lanrovel.Engineering.OEMManagement.OEMSettings.HelpAsPDF ? PdfFileReader.Instance.GetPDFFileByEncodedType(moduleType) : ChmFileReader.Instance.GetHelpFileByEncodedType(moduleType);
                    moduleSpecificHelpPageFound = !string.IsNullOrEmpty(moduleSpecificHelpTarget);
                }
            }
            // Without any help file, the hint feature makes this count as handled; without it the
            // method goes on and, in compiled help mode, ends with false.
            if (!deviceSpecificHelpPageFound && !moduleSpecificHelpPageFound && !appSpecificInfoFound)
            {
                 if (UsesParameterHints)
                 {
                     return true;
                 }
            }
            // With PDF help the order is application, then module, then device, and only the first
            // found file is opened; true is returned even when none was found.
            if (Lanrovel.Engineering.OEMManagement.OEMSettings.HelpAsPDF)
            {
                if (appSpecificInfoFound)
                {
                    HelpManagerPDFFilesInstance.ShowPDFHelp(appSpecificHelpPage);
                }
                else if (moduleSpecificHelpPageFound)
                {
                    HelpManagerPDFFilesInstance.ShowPDFHelp(moduleSpecificHelpTarget);
                }
                else if (deviceSpecificHelpPageFound)
                {
                    HelpManagerPDFFilesInstance.ShowPDFHelp(deviceSpecificHelpPage);
                }
                return true;
            }
            else
            {
                // Files are opened from general to specific so that the last page opened, the one
                // the user sees, is the most specific one available.
                ShowProductHelp();
                if(deviceSpecificHelpPageFound)
                {
                    Help.ShowHelp(this.HelpControl, deviceSpecificHelpPage, HelpNavigator.Topic);
                }
                if(moduleSpecificHelpPageFound)
                {
                    Help.ShowHelp(this.HelpControl, moduleSpecificHelpTarget, HelpNavigator.Topic );
                    if(!appSpecificInfoFound)
                    {
                        // The topic id is sent to the module file only when no application page
                        // exists, because the application page opened later would otherwise be
                        // shown over it.
                        Help.ShowHelp(this.HelpControl, moduleSpecificHelpTarget, HelpNavigator.TopicId, topicId.ToString(CultureInfo.InvariantCulture));
                        return true;
                    }
                }
                if (deviceSpecificHelpPageFound && !appSpecificInfoFound)
                {
                    Help.ShowHelp(this.HelpControl, deviceSpecificHelpPage, HelpNavigator.TopicId, topicId.ToString(CultureInfo.InvariantCulture));
                    return true;
                }
                // The application page is opened last so it ends in front of the device and module
                // pages opened above.
                if (appSpecificInfoFound)
                {
                    Help.ShowHelp(this.HelpControl, appSpecificHelpPage, HelpNavigator.Topic);
                    Help.ShowHelp(this.HelpControl, appSpecificHelpPage, HelpNavigator.TopicId, topicId.ToString(CultureInfo.InvariantCulture));
                    return true;
                }
                return false;
            }
        }
        
        /// <summary>
        /// Shows the specific help topic page of a device help page file. If no device
        /// specific help page file could be found, no help is shown at all. 
        /// </summary>
        /// <param name="device">The device to be used to retrieve the help topic page context.</param>
        /// <returns><c>true</c>, if any entry in the help context hierarchy could be
        /// shown, otherwise <c>false</c>.</returns>
        public bool ShowHelp(IDevice device)
        {
            // With compiled help and no main help file, true is returned without showing anything,
            // so callers take the request as handled.
            if (IsMainHelpMissing() && !Lanrovel.Engineering.OEMManagement.OEMSettings.HelpAsPDF)
            {
                return true;
            }
            if (device == null)
            {
                return false;
            }
            string deviceType = this.GetEncodedType(device);
            if (string.IsNullOrEmpty(deviceType))
            {
                return false;
            }
            if (Lanrovel.Engineering.OEMManagement.OEMSettings.HelpAsPDF)
            {
                var helpFileName = PdfFileReader.Instance.GetPDFFileByEncodedType(deviceType);
                // In PDF mode the file name is passed on even when empty and true is always
                // returned; what happens then depends on the PDF instance.
                HelpManagerPDFFilesInstance.ShowPDFHelp(helpFileName);
                return true;
            }
            else
            {
                string helpFileName = ChmFileReader.Instance.GetHelpFileByEncodedType(deviceType);
                ShowProductHelp();
                if(!string.IsNullOrEmpty(helpFileName))
                {
                    Help.ShowHelp(this.HelpControl, helpFileName, HelpNavigator.Topic);
                }
                // True is returned even when no device file exists, because product help has
                // already been opened.
                return true;
            }
            
        }
        
        /// <summary>
        /// Shows the specific help topic page of a device help page file. If no device
        /// specific help page file could be found, no help is shown at all.
        /// In case that the specific device help page file could be found, the method
        /// tries to fetch the topic help page for the specific keyword and opens the topic
        /// help page. If no keyword could be found, it opens the whole help page file.
        /// </summary>
        /// <param name="device">The device to be used to retrieve the help topic page context.</param>
        /// <param name="keyword">Keyword of the topic help page from that shall be opened.</param>
        /// <returns><c>true</c>, if any entry in the help context hierarchy could be
        /// shown, otherwise <c>false</c>.</returns>
        public bool ShowHelp(IDevice device, string keyword)
        {
            if (IsMainHelpMissing() && !Lanrovel.Engineering.OEMManagement.OEMSettings.HelpAsPDF)
            {
                return true;
            }
            if (device == null)
            {
                return false;
            }
            string deviceType = this.GetEncodedType(device);
            if (string.IsNullOrEmpty(deviceType))
            {
                return false;
            }
            if (Lanrovel.Engineering.OEMManagement.OEMSettings.HelpAsPDF)
            {
                var helpFileName = PdfFileReader.Instance.GetPDFFileByEncodedType(deviceType);
                HelpManagerPDFFilesInstance.ShowPDFHelp(helpFileName);
                return true;
            }
            else
            {
                string helpFileName = ChmFileReader.Instance.GetHelpFileByEncodedType(deviceType);
                bool isHelpFileAvailable = !string.IsNullOrEmpty(helpFileName);
                ShowProductHelp();
                int topicId;
                if (isHelpFileAvailable)
                {
                    Help.ShowHelp(this.HelpControl, helpFileName, HelpNavigator.Topic);
                    // A topic id of zero means the keyword is not in the file's map and is treated
                    // as not found.
                    topicId = ChmFileReader.Instance.GetTopicIdFromfbMap(helpFileName, keyword);
                    if (topicId != 0)
                    {
                        Help.ShowHelp(this.HelpControl, helpFileName, HelpNavigator.TopicId, topicId.ToString(CultureInfo.InvariantCulture));
                        return true;
                    }
                    //Try for other available help files.
                    //this will allow to open another help file if help is not found in the current context
                    IDeviceModuleManager deviceModuleManager = SystemManager.GetService<IDeviceModuleManager>();
                    if (deviceModuleManager != null)
                    {
                        foreach (IDeviceModule deviceModule in deviceModuleManager.GetDeviceModules(device))
                        {
                            string deviceModuleType = this.GetEncodedType(deviceModule);
                            string otherHelpFileName = ChmFileReader.Instance.GetHelpFileByEncodedType(deviceModuleType);
                            if (!string.IsNullOrEmpty(otherHelpFileName))
                            {
                                topicId = ChmFileReader.Instance.GetTopicIdFromfbMap(otherHelpFileName, keyword);
                                if (topicId != 0)
                                {
                                    Help.ShowHelp(this.HelpControl, otherHelpFileName, HelpNavigator.TopicId, topicId.ToString(CultureInfo.InvariantCulture));
                                    return true;
                                }
                            }
                        }
                    }                    
                }
                // if key index is not in the context
                //now get the xml substitute of the device library
                string substituteHelpFile = ChmFileReader.Instance.GetHelpFileByDeviceLib(deviceType);
                if (string.IsNullOrEmpty(substituteHelpFile)) return false;

                //fetch the topicid
                topicId = ChmFileReader.Instance.GetTopicIdFromfbMap(substituteHelpFile,
                    keyword);

                if (topicId == 0) return false;
                
                //Browse for particular topic id
                Help.ShowHelp(this.HelpControl, substituteHelpFile, HelpNavigator.TopicId, topicId.ToString(CultureInfo.InvariantCulture));
                return true;
            }
        }
        
        /// <summary>
        /// Shows the specific help topic page of a device (and eventual device module) help page file. If no specific device help page file
        /// could be found, no help is shown at all.
        /// In case that the specific device help page file could be found, the method opens the specific
        /// topic help page specified by its unique topic id.
        /// </summary>
        /// <param name="device">The device to be used to retrieve the help topic page context.</param>
        /// <param name="topicId">Unique topic id of the topic help page from that shall be opened.</param>
        /// <returns><c>true</c>, if any entry in the help context hierarchy could be
        /// shown, otherwise <c>false</c>.</returns>
        public bool ShowHelp(IDevice device, int topicId)
        {
            if (IsMainHelpMissing() && !Lanrovel.Engineering.OEMManagement.OEMSettings.HelpAsPDF)
            {
                return true;
            }
            if (device == null)
            {
                return false;
            }
            string deviceType = this.GetEncodedType(device);
            if (string.IsNullOrEmpty(deviceType))
            {
                return false;
            }
            if (Lanrovel.Engineering.OEMManagement.OEMSettings.HelpAsPDF)
            {
                var helpFileName = PdfFileReader.Instance.GetPDFFileByEncodedType(deviceType);
                HelpManagerPDFFilesInstance.ShowPDFHelp(helpFileName);
                return true;
            }
            else
            {
                string helpFileName = ChmFileReader.Instance.GetHelpFileByEncodedType(deviceType);
                ShowProductHelp();
                if(!string.IsNullOrEmpty(helpFileName))
                {
                    Help.ShowHelp(this.HelpControl, helpFileName, HelpNavigator.Topic);
                    // The Topic call opens the file first; the TopicId call then jumps to the
                    // requested page inside it.
                    Help.ShowHelp(this.HelpControl, helpFileName, HelpNavigator.TopicId, topicId.ToString(CultureInfo.InvariantCulture));
                    return true;
                }
                return false;
            }
            
        }
        
        /// <summary>
        /// Shows the specific help topic page of a device (and eventual device module) help page file according to a device
        /// specific diagnosis (error) code. If no specific device help page file
        /// could be found, no help is shown at all.
        /// In case that the specific device help page file could be found, the method opens the specific
        /// topic help page specified by its unique topic id.
        /// </summary>
        /// <param name="device">The device to be used to retrieve the help topic page context.</param>
        /// <param name="errorCode">Unique topic id of the topic help page from that shall be opened.</param>
        /// <returns><c>true</c>, if any entry in the help context hierarchy could be
        /// shown, otherwise <c>false</c>.</returns>
        public bool ShowErrorHelp(IDevice device, uint errorCode)
        {
            if(IsMainHelpMissing() && !Lanrovel.Engineering.OEMManagement.OEMSettings.HelpAsPDF)
            {
                return true;
            }
            if (device == null)
            {
                return false;
            }
            string deviceType = this.GetEncodedType(device);
            if (string.IsNullOrEmpty(deviceType))
            {
				return false;
            }
            // Both the module type and the topic id come from the device strategy for the error
            // code; an empty module type means the error belongs to the device itself.
            string deviceModuleType = HelpManagerStrategyProvider.DeviceChmStrategy(deviceType).GetEncodedTypeForDeviceModule(device, errorCode);
            // A null topic id means only the files are opened, with no jump to a specific page.
            int? topicId = HelpManagerStrategyProvider.DeviceChmStrategy(deviceType).GetTopicIdFromErrorCode(device, errorCode);
            
            if (Lanrovel.Engineering.OEMManagement.OEMSettings.HelpAsPDF)
            {
                if (!string.IsNullOrEmpty(deviceModuleType))
                {
                    var moduleHelpFileName = PdfFileReader.Instance.GetPDFFileByEncodedType(deviceModuleType);
                    HelpManagerPDFFilesInstance.ShowPDFHelp(moduleHelpFileName);
                    return true;
                }
                var deviceHelpFileName = PdfFileReader.Instance.GetPDFFileByEncodedType(deviceType);
                HelpManagerPDFFilesInstance.ShowPDFHelp(deviceHelpFileName);
                return true;
            }
            else
            {
                string helpFileName = ChmFileReader.Instance.GetHelpFileByEncodedType(deviceType);
                ShowProductHelp();

                // Product help is opened before this check, so false here can still leave product
                // help on screen.
                if (string.IsNullOrEmpty(helpFileName))
                {
                    return false;
                }
                Help.ShowHelp(this.HelpControl, helpFileName, HelpNavigator.Topic);
                if (topicId != null)
                {
                    Help.ShowHelp(this.HelpControl, helpFileName, HelpNavigator.TopicId, topicId.Value.ToString(CultureInfo.InvariantCulture));
                }
                if(!string.IsNullOrEmpty(deviceModuleType))
                {
                    // The module file is opened after the device file so the module's error page
                    // ends in front; a module without a help file leaves the device help.
                    helpFileName = ChmFileReader.Instance.GetHelpFileByEncodedType(deviceModuleType);
                    if (!string.IsNullOrEmpty(helpFileName))
                    {
                        Help.ShowHelp(this.HelpControl, helpFileName, HelpNavigator.Topic);
                        if (topicId != null)
                        {
                            Help.ShowHelp(this.HelpControl, helpFileName, HelpNavigator.TopicId, topicId.Value.ToString(CultureInfo.InvariantCulture));
                        }
                    }
                }
                return true;
            }
        }
        
        /// <summary>
        /// Shows the specific help topic page of a device (and eventual device module) help page file. If no specific device help page file
        /// could be found, the specific device library help page will be shown
        /// In case that the specific device help page file could be found, the method opens the specific
        /// topic help page specified by its unique topic id.
        /// </summary>
        /// <param name="encodedTypeDevice">The device encoded type</param>
        /// <param name="encodedTypeDeviceModule">The optional device module encoded type</param>
        /// <param name="topicId">Unique topic id of the topic help page from that shall be opened.</param>
        /// <param name="keyword">Keyword of the topic help page from that shall be opened.</param>
        /// <param name="techApplicationId">Unique techApplicationId of the topic help page from that shall be opened.</param>
        /// <returns><c>true</c>, if any entry in the help context hierarchy could be
        /// shown, otherwise <c>false</c>.</returns>
        public bool ShowHelp(string encodedTypeDevice, string encodedTypeDeviceModule, string topicId, string keyword, string techApplicationId)
        {
            if (IsMainHelpMissing() && !Lanrovel.Engineering.OEMManagement.OEMSettings.HelpAsPDF)
            {
                return true;
            }
            if (string.IsNullOrEmpty(encodedTypeDevice))
            {
                return false;
            }
            // Compiled help names are looked up even in PDF mode, but only the PDF lookups below
            // are used there.
            string deviceHelpFileName = ChmFileReader.Instance.GetHelpFileByEncodedType(encodedTypeDevice);
            var deviceHelpFileFound = !string.IsNullOrEmpty(deviceHelpFileName);
            var deviceModuleHelpFileFound = false;
            string deviceModuleHelpFileName = string.Empty;
            if(!string.IsNullOrEmpty(encodedTypeDeviceModule))
            {
                deviceModuleHelpFileName = ChmFileReader.Instance.GetHelpFileByEncodedType(encodedTypeDeviceModule);
                deviceModuleHelpFileFound = !string.IsNullOrEmpty(deviceModuleHelpFileName);
            }
            var techApplicationHelpFileFound = false;
            string techApplicationHelpFileName = string.Empty;
            if (!string.IsNullOrEmpty(techApplicationId))
            {
                techApplicationHelpFileName = ChmFileReader.Instance.GetHelpFileByTechApplicationId(techApplicationId);
                techApplicationHelpFileFound = !string.IsNullOrEmpty(techApplicationHelpFileName);
            }
            
            
            // In PDF mode the tech application file, the module file and the device file are each
            // opened in that order when found, and true is always returned.
            if (Lanrovel.Engineering.OEMManagement.OEMSettings.HelpAsPDF)
            {
                if (!string.IsNullOrEmpty(techApplicationId))
                {
                    techApplicationHelpFileName = PdfFileReader.Instance.GetPDFFileByTechApplicationId(techApplicationId);
                    if (!string.IsNullOrEmpty(techApplicationHelpFileName))
                    {
                        HelpManagerPDFFilesInstance.ShowPDFHelp(techApplicationHelpFileName);    
                    }
                }
                if (!string.IsNullOrEmpty(encodedTypeDeviceModule))
                {
                    deviceModuleHelpFileName = PdfFileReader.Instance.GetPDFFileByEncodedType(encodedTypeDeviceModule);
                    if (!string.IsNullOrEmpty(deviceModuleHelpFileName))
                    {
                        HelpManagerPDFFilesInstance.ShowPDFHelp(deviceModuleHelpFileName);
                    }
                }
                var deviceHelpPath = PdfFileReader.Instance.GetPDFFileByEncodedType(encodedTypeDevice);
                HelpManagerPDFFilesInstance.ShowPDFHelp(deviceHelpPath);
                return true;
            }
            ShowProductHelp();
            if (deviceHelpFileFound)
            {
                Help.ShowHelp(this.HelpControl, deviceHelpFileName, HelpNavigator.Topic);
            }
            // The module file takes precedence over the tech application file; both are opened
            // after the device file so they end in front.
            if (deviceModuleHelpFileFound)
            {
                Help.ShowHelp(this.HelpControl, deviceModuleHelpFileName, HelpNavigator.Topic);
            }
            else if (techApplicationHelpFileFound)
            {
                Help.ShowHelp(this.HelpControl, techApplicationHelpFileName, HelpNavigator.Topic);
            }
            int topicIdFromService;
            // A numeric topic id is sent unchanged to the most specific file found: module, then
            // tech application, then device.
            if (int.TryParse(topicId, out topicIdFromService))
            {
                if (deviceModuleHelpFileFound)
                {
                    Help.ShowHelp(this.HelpControl, deviceModuleHelpFileName, HelpNavigator.TopicId, topicId);
                }
                else if (techApplicationHelpFileFound)
                {
                    Help.ShowHelp(this.HelpControl, techApplicationHelpFileName, HelpNavigator.TopicId, topicId);
                }
                else if (deviceHelpFileFound)
                {
                    Help.ShowHelp(this.HelpControl, deviceHelpFileName, HelpNavigator.TopicId, topicId);
                }
                return true;
            }
            // Without a numeric topic id, the keyword is looked up in the same order, then in the
            // device library file.
            if(!string.IsNullOrEmpty(keyword))
            {
                int topicIdFromProvider;
                if(deviceModuleHelpFileFound)
                {
                    topicIdFromProvider = ChmFileReader.Instance.GetTopicIdFromfbMap(deviceModuleHelpFileName, keyword);
                    if (topicIdFromProvider != 0)
                    {
                        Help.ShowHelp(this.HelpControl, deviceModuleHelpFileName, HelpNavigator.TopicId, topicIdFromProvider.ToString(CultureInfo.InvariantCulture));
                        return true;
                    }
                }
                if(techApplicationHelpFileFound)
                {
                    topicIdFromProvider = ChmFileReader.Instance.GetTopicIdFromfbMap(techApplicationHelpFileName, keyword);
                    if (topicIdFromProvider != 0)
                    {
                        Help.ShowHelp(this.HelpControl, techApplicationHelpFileName, HelpNavigator.TopicId, topicIdFromProvider.ToString(CultureInfo.InvariantCulture));
                        return true;
                    }
                }
                if(deviceHelpFileFound)
                {
                    topicIdFromProvider = ChmFileReader.Instance.GetTopicIdFromfbMap(deviceHelpFileName, keyword);
                    if (topicIdFromProvider != 0)
                    {
                        Help.ShowHelp(this.HelpControl, deviceHelpFileName, HelpNavigator.TopicId, topicIdFromProvider.ToString(CultureInfo.InvariantCulture));
                        return true;
                    }
                }
                string substituteHelpFile = ChmFileReader.Instance.GetHelpFileByDeviceLib(encodedTypeDevice);
                if(!string.IsNullOrEmpty(substituteHelpFile))
                {
                   //fetch the topicid
                   topicIdFromProvider = ChmFileReader.Instance.GetTopicIdFromfbMap(substituteHelpFile,
                       keyword);

                   if (topicIdFromProvider != 0)
                   {
                       //Browse for particular topic id
                       Help.ShowHelp(this.HelpControl, substituteHelpFile, HelpNavigator.TopicId, topicIdFromProvider.ToString(CultureInfo.InvariantCulture)); 
                       return true;
                   }
                }
                // When no file knows the keyword, the help index is opened with it and false tells
                // the caller no topic was found.
                ShowIndexHelp(keyword);
                return false;
            }
            // With neither a numeric topic id nor a keyword, the files opened above count as
            // success.
            return true;
        }
        
        /// <summary>
        /// Trys to show the specific help topic page of a device library help page file. If no device library
        /// specific help page file could be found, no help is shown at all.
        /// In case that the specific device library help page file could be found, the method opens the specific
        /// topic help page specified by its unique topic id.
        /// </summary>
        /// <param name="encodedTypeDeviceLib">The device library encoded type</param>
        /// <param name="topicId">Unique topic id of the topic help page from that shall be opened.</param>
        /// <returns><c>true</c>, if any entry in the help context hierarchy could be
        /// shown, otherwise <c>false</c>.</returns>
        public bool ShowHelp(string encodedTypeDeviceLib, string topicId)
        {
            // In PDF mode an empty library type is taken as handled and returns true without
            // opening anything.
            if (Lanrovel.Engineering.OEMManagement.OEMSettings.HelpAsPDF)
            {
                if (string.IsNullOrEmpty(encodedTypeDeviceLib))
                {
                    return true;
                }
                var pdfHelpFileName = PdfFileReader.Instance.GetPDFFileByDeviceLib(encodedTypeDeviceLib);
                HelpManagerPDFFilesInstance.ShowPDFHelp(pdfHelpFileName);
                return true;
            }
            if (IsMainHelpMissing() && !Lanrovel.Engineering.OEMManagement.OEMSettings.HelpAsPDF)
            {
                return true;
            }

            // In compiled help mode, both the library type and the topic id must be given.
            if (string.IsNullOrEmpty(encodedTypeDeviceLib) || string.IsNullOrEmpty(topicId))
            {
                return false;
            }
            
            string helpFileName = ChmFileReader.Instance.GetHelpFileByDeviceLib(encodedTypeDeviceLib);
            ShowProductHelp();
            int topic;
            // A topic id that is not a number, or a missing library file, still returns true
            // because product help has already been opened.
            if(!string.IsNullOrEmpty(helpFileName) && int.TryParse(topicId, out topic))
            {
                Help.ShowHelp(this.HelpControl, helpFileName, HelpNavigator.TopicId, topicId);
                return true;
            }
            return true;
        }

        /// <summary>
        /// Help and Page contexts are handled without the help object; the object is needed only
        /// for ProjectTree and Product.
        /// </summary>
        public bool ShowTopicIdHelp(object helpObject, int topicId, HelpTargetContext helpTargetContext)
        {
            if (Lanrovel.Engineering.OEMManagement.OEMSettings.HelpAsPDF)
            {
                if (helpTargetContext == HelpTargetContext.Help ||
                    helpTargetContext == HelpTargetContext.Page)
                {
                    return HelpManagerPDFFilesInstance.ShowHelpByHelpTargetContext(helpTargetContext);
                }
            }
            else
            {
                if (IsMainHelpMissing())
                {
                    return true;
                }
                // The main help is opened before any page so later topic calls open inside it.
                ShowMainHelp();

                if (helpTargetContext == HelpTargetContext.Help ||
                    helpTargetContext == HelpTargetContext.Page)
                {
                    return ShowTopicIdHelp(topicId, helpTargetContext);
                }

                ShowProductHelp();
            }
            if (helpObject == null)
            {
                return false;
            }
            if (Lanrovel.Engineering.OEMManagement.OEMSettings.HelpAsPDF)
            {
                switch (helpTargetContext)
                {
                    case HelpTargetContext.ProjectTree:
                        if (helpObject is IDevice)
                        {
                            ShowHelp((IDevice)helpObject);
                        }
                        return true;
                    case HelpTargetContext.Product:
                        if (helpObject is IDeviceModule)
                        {
                            var deviceModule = (IDeviceModule)helpObject;
                            var helpFileName = GetEncodedType(deviceModule);
                            if (!string.IsNullOrEmpty(helpFileName))
                            {
                                helpFileName = PdfFileReader.Instance.GetPDFFileByEncodedType(helpFileName);
                                HelpManagerPDFFilesInstance.ShowPDFHelp(helpFileName);
                            }
                        }
                        return true;
                }
            }
            else
            {
                switch (helpTargetContext)
                {
                    case HelpTargetContext.ProjectTree:
                        if (helpObject is IDevice)
                        {
                            // In compiled help mode ProjectTree needs a device and Product needs a
                            // device module; any other object type or context gives false.
                            return ShowHelp((IDevice)helpObject, topicId);
                        }
                        break;

                    case HelpTargetContext.Product:
                        if (helpObject is IDeviceModule)
                        {
                            var deviceModule = (IDeviceModule)helpObject;
                            var deviceModuleManager = Engineering.SystemManager.GetService<IDeviceModuleManager>();
                            // The module's device is shown first, then the module page with the
                            // topic id on top of it.
                            var device = deviceModuleManager.GetDevice(deviceModule);

                            string helpFileName = GetEncodedType(device);
                            string helpModuleFileName = GetEncodedType(deviceModule);

                            this.ShowHelp(device);
                            // Encoded types, not file names, are passed here, matching the
                            // parameters of the five-argument ShowHelp.
                            this.ShowHelp(helpFileName, helpModuleFileName, topicId.ToString(CultureInfo.InvariantCulture), null, null);
                            return true;
                        }
                        break;
                }
            }
            return false;
        }

        private string GetEncodedType(IDevice device)
        {
            // The description and its identity are used without null checks, so callers rely on
            // every device having a description.
            return DescriptionManager.GetDescription(device).Identity.EncodedType;
        }

        private string GetEncodedType(IDeviceModule deviceModule)
        {
            return DescriptionManager.GetDescription(deviceModule).Identity.EncodedType;
        }

        /// <summary>
        /// Order of precedence: a non-empty TId, then the index of an index parameter, then the
        /// code of a code parameter, else zero.
        /// </summary>
        private static int GetTopicIdFromParameter(IParameter parameter)
        {
            var indexParameter = parameter as IIndexParameter;
            if (indexParameter != null)
            {
                if (!string.IsNullOrEmpty(indexParameter.TId))
                {
                    // TId must be a plain integer in invariant form; any other text throws here
                    // instead of falling back to the index.
                    return int.Parse(indexParameter.TId, CultureInfo.InvariantCulture);
                }
                
                return indexParameter.Index;
            }

            var codeParameter = parameter as ICodeParameter;
            if(codeParameter != null)
            {
                return codeParameter.Code;
            }

            return 0;
        }

        #endregion
    }
}
