using System;
using Lanrovel.Engineering;
using Lanrovel.Model.Device;
using Lanrovel.Model.Parameter;
using Lanrovel.Services.Device;
using Lanrovel.Services.HelpManager.Strategies;

namespace Lanrovel.Implementations.HelpManager.Strategies
{
    /// <summary>
    /// Class Strategie for i700 devices
    /// <remarks>Use this e.g. in the IDeviceHelpManager class be calling the corresponding methods first.</remarks>
    /// </summary>
    public class Devicei700ChmStrategy : IDeviceChmStrategy
    {
        /// <summary>
        /// contains the topic id for the error codes
        /// </summary>
        private const int ErrorCodesTopicId = 904000;

        /// <summary>
        /// Stores the current device encoded type (for performance reasons)
        /// </summary>
        private string deviceEncodedType;

        /// <summary>
        /// Stores the actual interpreted parameter (for performance reasons). If a new parameter is passed, then 
        /// the class instance revalidates the parameter.
        /// </summary>
        private IParameter actualParameter;

        /// <param name="encodedType">The encoded type.</param><summary>
        /// Checks if the passed encoded type belongs to the product line
        /// </summary>
        /// <returns>Returns true if the passed encodedType belongs to the product line, otherwise false</returns>
        public bool IsProductLineForStrategy(string encodedType)
        {
            // Null encodedType throws here, unlike the i500 and 9400 checks, so callers must pass
            // a non-null type; the match is a prefix test that ignores case.
            return encodedType.StartsWith("6907000", StringComparison.OrdinalIgnoreCase);
        }

        /// <param name="device">The device.</param><param name="parameter">The parameter.</param><summary>
        /// Checks if the passed parameter belongs to a module
        /// </summary>
        /// <returns>Returns true if the passed parameter is a module parameter, otherwise false</returns>
        public bool IsModuleParameter(IDevice device, IParameter parameter)
        {
            // i700 parameters are never treated as module parameters, so callers always fall back
            // to the device itself.
            return false;
        }

        /// <param name="device">The device.</param><param name="parameter">The parameter.</param><summary>
        /// Determines the encoded type for a parameter
        /// </summary>
        /// <returns>Returns the encoded type as a string, or string.Empty if the type could not be determined</returns>
        public string GetEncodedTypeForDevice(IDevice device, IParameter parameter)
        {
            // The cache is keyed on parameter reference only, not on device; a parameter belongs
            // to one device.
            if (actualParameter == null || actualParameter != parameter)
            {
                // Only the device type is looked up; the parameter is used solely as the cache
                // key.
                FindEncodedTypes(device);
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
            // Refreshes the cache field and forgets the cached parameter, so a later parameter call
            // looks its device up again.
            FindEncodedTypes(device);
            actualParameter = null;
            return deviceEncodedType;
        }

        /// <param name="device">The device.</param><param name="parameter">The parameter.</param><summary>
        /// Determines the encoded type for a parameter
        /// </summary>
        /// <returns>Returns the encoded type as a string, or string.Empty if the type could not be determined</returns>
        public string GetEncodedTypeForDeviceModule(IDevice device, IParameter parameter)
        {
            return string.Empty;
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
            // Every i700 error code maps to the same single topic, so the error code and device
            // are ignored and the result is never null.
            return ErrorCodesTopicId;
        }

        /// <param name="device">The device.</param><summary>
        /// determines and stores the encoded type for the device specified in the parameter
        /// </summary>
        private void FindEncodedTypes(IDevice device)
        {
            var descriptionManager = SystemManager.GetService<IDescriptionManager>();
            // Throws if the description or its identity is missing; no null device check is done
            // here, unlike the other strategies.
            deviceEncodedType = descriptionManager.GetDescription(device).Identity.EncodedType;
        }
    }
}
