using Lanrovel.Engineering;
using Lanrovel.Model.Device;
using Lanrovel.Model.Parameter;
using Lanrovel.Services.Device;
using Lanrovel.Services.HelpManager.Strategies;
using Lanrovel.Services.Parameter;

namespace Lanrovel.Implementations.HelpManager.Strategies
{
    /// <summary>
    /// Class Strategie for the default devices
    /// <remarks>Use this e.g. in the IDeviceHelpManager class be calling the corresponding methods first.</remarks>
    /// </summary>
    public class DeviceDefaultChmStrategy : IDeviceChmStrategy
    {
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
            // Matches every encoded type, so it must be tried after the specific product-line
            // strategies or it takes precedence over them.
            return true;
        }

        /// <param name="device">The device.</param><param name="parameter">The parameter.</param><summary>
        /// Checks if the passed parameter belongs to a module
        /// </summary>
        /// <returns>Returns true if the passed parameter is a module parameter, otherwise false</returns>
        public bool IsModuleParameter(IDevice device, IParameter parameter)
        {
            // isModule and both encoded types are refreshed together whenever the parameter
            // reference changes.
            if (actualParameter == null || actualParameter != parameter)
            {
                FindEncodedTypes(device, parameter);
                actualParameter = parameter;
            }

            return this.isModule;
        }

        /// <param name="device">The device.</param><param name="parameter">The parameter.</param><summary>
        /// Determines the encoded type for a parameter
        /// </summary>
        /// <returns>Returns the encoded type as a string, or string.Empty if the type could not be determined</returns>
        public string GetEncodedTypeForDevice(IDevice device, IParameter parameter)
        {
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
            // A null device yields string.Empty instead of throwing.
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
            // The raw code is the topic id; codes above int.MaxValue wrap to negative values in
            // the unchecked cast.
            return (int)errorCode;
        }

        /// <param name="device">The device.</param><param name="parameter">The parameter.</param><summary>
        /// determines and stores the encoded types for the device and the module of the parameter
        /// </summary>
        private void FindEncodedTypes(IDevice device, IParameter parameter)
        {
            var descriptionManager = SystemManager.GetService<IDescriptionManager>();
            var parameterManager = SystemManager.GetService<IParameterManager>();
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
                // Cleared so no module type from an earlier parameter survives.
                this.deviceModuleEncodedType = string.Empty;
            }
        }
    }
}
