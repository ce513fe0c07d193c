using System;
using Lanrovel.Engineering;
using Lanrovel.Model.Device;
using Lanrovel.Model.Parameter;
using Lanrovel.Services.Device;
using Lanrovel.Services.HelpManager.Strategies;
using Lanrovel.Services.Parameter;

namespace Lanrovel.Implementations.HelpManager.Strategies
{
    /// <summary>
    /// Class Strategie for i500 compact devices
    /// <remarks>Use this e.g. in the IDeviceHelpManager class be calling the corresponding methods first.</remarks>
    /// </summary>
    public class DeviceI500ChmStrategy : IDeviceChmStrategy
    {
        /// <summary>
        /// Contains the string identifying i500 encodedtypes
        /// </summary>
        private const string EncodedTypePrefixFori500 = "IOFW5";

        /// <summary>
        /// Stores the current device encoded type (for performance reasons)
        /// </summary>
        private string deviceEncodedType;

        /// <summary>
        /// Stores the current device module encoded type (for performance reasons)
        /// </summary>
        private string deviceModuleEncodedType;

        /// <summary>
        /// Stores the actual interpreted parameter (for performance reasons). If a new parameter is passed, then 
        /// the class instance revalidates the parameter and clears the deviceModuleEncodedType field.
        /// </summary>
        private IParameter actualParameter;

        /// <summary>
        /// Checks if the passed device is a module of the device set in the SystemManager
        /// </summary>
        private bool isModule;

        /// <param name="encodedType">The encoded type.</param><summary>
        /// Checks if the passed encoded type belongs to the product line
        /// </summary>
        /// <returns>Returns true if the passed encodedType belongs to the product line, otherwise false</returns>
        public bool IsProductLineForStrategy(string encodedType)
        {
            if (string.IsNullOrEmpty(encodedType))
            {
                return false;
            }

            // Accepts either the "IOFW5" form or a plain "i500" prefix, both case-insensitive;
            // null or empty is rejected before the test.
            return encodedType.StartsWith(EncodedTypePrefixFori500, StringComparison.OrdinalIgnoreCase)
                   || encodedType.StartsWith("i500", StringComparison.OrdinalIgnoreCase);
        }

        /// <param name="device">The device.</param><param name="parameter">The parameter.</param><summary>
        /// Checks if the passed parameter belongs to a module
        /// </summary>
        /// <returns>Returns true if the passed parameter is a module parameter, otherwise false</returns>
        public bool IsModuleParameter(IDevice device, IParameter parameter)
        {
            // Always false for i500, even though FindEncodedTypes does record whether the
            // parameter belongs to a module.
            return false;
        }

        /// <param name="device">The device.</param><param name="parameter">The parameter.</param><summary>
        /// Determines the encoded type for a parameter
        /// </summary>
        /// <returns>Returns the encoded type as a string, or string.Empty if the type could not be determined</returns>
        public string GetEncodedTypeForDevice(IDevice device, IParameter parameter)
        {
            // The cache is shared with GetEncodedTypeForDeviceModule; whichever runs first fills
            // both the device and module types for this parameter reference.
            if (actualParameter == null || actualParameter != parameter)
            {
                FindEncodedTypes(device, parameter);
                actualParameter = parameter;
            }

            return deviceEncodedType;
        }
        public string GetEncodedTypeForDeviceModule(IDevice device, uint errorCode)
        {
            return string.Empty;
        }


        /// <param name="device">The device.</param><param name="errorCode">The error code.</param><summary>
        /// Determines the encoded type for a device via an error code
        /// </summary>
        /// <returns>Returns the encoded type as a string, or string.Empty if the type could not be determined</returns>
        public string GetEncodedTypeForDevice(IDevice device, uint errorCode)
        {
            // A null device gives string.Empty rather than an exception; this path bypasses the
            // parameter cache.
            if (device == null)
            {
                return string.Empty;
            }

            var descriptionManager = SystemManager.GetService<IDescriptionManager>();
            return descriptionManager.GetDescription(device).Identity.EncodedType;
        }

        /// <param name="device">The device.</param><param name="parameter">The parameter.</param><summary>
        /// Determines the encoded type for a parameter
        /// </summary>
        /// <returns>Returns the encoded type as a string, or string.Empty if the type could not be determined</returns>
        public string GetEncodedTypeForDeviceModule(IDevice device, IParameter parameter)
        {
            if (actualParameter == null || actualParameter != parameter)
            {
                // Refreshes both fields together, so the device and module types always belong to
                // the same parameter.
                FindEncodedTypes(device, parameter);
                actualParameter = parameter;
            }

            return deviceModuleEncodedType;
        }

        /// <param name="device">The device param.</param><param name="parameter">The parameter of the hint</param><summary>
        /// returns the module offset of the device for a given parameter
        /// this method returns the corresponding slot number of the selected parameter/device
        /// </summary>
        /// <returns>Returns the module offset as an integer</returns>
        public int GetModuleOffset(IDevice device, IParameter parameter)
        {
            return 0;
        }

        /// <param name="device">The device.</param><param name="errorCode">The error code.</param><summary>
        /// Determines the topicID for a device via an error code
        /// </summary>
        /// <returns>Returns the TopicId as a nullable integer, or null if the TopicId could not be determined</returns>
        public int? GetTopicIdFromErrorCode(IDevice device, uint errorCode)
        {
            // Topic ids come from the device's LXD error list rather than from the bits of the
            // error code.
            var lxdDescriptionManager = SystemManager.GetService<ILxdDescriptionManager>();
            
            var xmlDevice = lxdDescriptionManager.GetLxd(device);
            if (xmlDevice == null || xmlDevice.ErrorList == null)
            {
                return null;
            }

            var xmlErrors = xmlDevice.ErrorList.Errors;
            foreach (var xmlError in xmlErrors)
            {
                if (xmlError != null)
                {
                    // The code is cast to int before comparing, so codes above int.MaxValue become
                    // negative and only match negative Number entries; the first match with a
                    // non-empty TID wins.
                    if (xmlError.Number == (int)errorCode && !string.IsNullOrEmpty(xmlError.TID))
                    {
                        int result;
                        // A TID that is not an integer stops the search and returns null instead
                        // of trying later entries with the same number.
                        if (int.TryParse(xmlError.TID, out result))
                        {
                            return result;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
            }
            return null;
        }
        
        /// <param name="device">The device.</param><param name="parameter">The parameter.</param><summary>
        /// determines and stores the encoded types for the device and the module of the parameter
        /// </summary>
        private void FindEncodedTypes(IDevice device, IParameter parameter)
        {
            var descriptionManager = SystemManager.GetService<IDescriptionManager>();
            var parameterManager = SystemManager.GetService<IParameterManager>();
            // The module is looked up before the device description so both cached fields are set
            // in a single pass.
            var deviceModule = parameterManager.GetDeviceModule(parameter);

            deviceEncodedType = descriptionManager.GetDescription(device).Identity.EncodedType;

            if (deviceModule != null)
            {
                this.isModule = true;
                this.deviceModuleEncodedType = descriptionManager.GetDescription(deviceModule).Identity.EncodedType;
            }
            else
            {
                this.isModule = false;
                // Clears the module type so a module type from an earlier parameter cannot leak
                // into a non-module parameter.
                this.deviceModuleEncodedType = string.Empty;
            }
        }
    }
}
