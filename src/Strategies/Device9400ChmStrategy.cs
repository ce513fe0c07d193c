using System;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Model.Device;
using Lanrovel.Model.Parameter;
using Lanrovel.Services.Device;
using Lanrovel.Services.HelpManager.Strategies;
using Lanrovel.Services.Parameter;

namespace Lanrovel.Implementations.HelpManager.Strategies
{
    /// <summary>
    /// Class Strategie for 9400 devices
    /// <remarks>Use this e.g. in the IDeviceHelpManager class be calling the corresponding methods first.</remarks>
    /// </summary>
    public class Device9400ChmStrategy : IDeviceChmStrategy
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
            // Null-safe prefix test: empty or null is never a 9400 type.
            return !string.IsNullOrEmpty(encodedType) && encodedType.StartsWith("E94", StringComparison.OrdinalIgnoreCase);
        }

        /// <param name="device">The device.</param><param name="parameter">The parameter.</param><summary>
        /// Checks if the passed parameter belongs to a module
        /// </summary>
        /// <returns>Returns true if the passed parameter is a module parameter, otherwise false</returns>
        public bool IsModuleParameter(IDevice device, IParameter parameter)
        {
            // Shares the cache with the two encoded-type getters, so isModule stays in step with
            // the stored module type.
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
            try
            {
                // Keeps the low 26 bits. Example: 0x0C8_0001 | 0xF0000000 gives 0x00C80001 after
                // masking.
                var internalErrorNumber = errorCode & 0x3FFFFFF;
                // Bits 16 to 25 give the slot, range 0 to 1023. For 0x00C80001 the slot is 0xC8 =
                // 200.
                var slotNo = (internalErrorNumber >> 16) & 0x3FF;
                var result = string.Empty;

                switch (slotNo)
                {
                    case 0:
                    case 200:
                        // Bits 26 to 28 of the error code give the cause: 0 reads the module type
                        // from subcode 3, 1 from subcode 4.
                        var causeNo = (errorCode >> 26) & 0x7;
                        var parameterManager = SystemManager.GetService<IParameterManager>();
                        IParameter moduleParameter = null;

                        if (causeNo == 0)
                        {
                            // For slot 0 or 200, the module type is read from a device parameter
                            // (code 203, subcode 3 or 4) as its display text.
                            moduleParameter = parameterManager.GetParameter(device, new CodeId(203, 3));
                        }
                        else if (causeNo == 1)
                        {
                            moduleParameter = parameterManager.GetParameter(device, new CodeId(203, 4)); 
                        }

                        if (moduleParameter != null)
                        {
                            var readResult = parameterManager.Read(moduleParameter);
                            // A failed or empty read leaves the result as string.Empty.
                            if (!readResult.HasError && readResult.ParameterValue != null)
                            {
                                result = readResult.ParameterValue.ValueText;
                            }
                        }
                        
                        break;
                    case 300:
                    case 301:
                    case 302:
                    case 303:
                        var deviceModuleManager = SystemManager.GetService<IDeviceModuleManager>();
                        var slots = deviceModuleManager.GetSlots(device).ToList();
                        // Slots 300 to 303 are all served by the first slot whose type is exactly
                        // "MSI9400" (case-sensitive); with no such slot the result stays empty.
                        var deviceModule = slots.Where(foundSlot => foundSlot.Type.Equals("MSI9400", StringComparison.Ordinal)).Select(foundSlot => deviceModuleManager.GetDeviceModule(foundSlot)).FirstOrDefault();

                        if (deviceModule != null)
                        {
                            var descriptionManager = SystemManager.GetService<IDescriptionManager>();
                            result = descriptionManager.GetDescription(deviceModule).Identity.EncodedType;
                        }
                            
                        break;
                }

                // Other slot numbers return string.Empty.
                return result;
            }
            catch (Exception ex)
            {
                // Exceptions from the services are traced and turned into string.Empty so help
                // lookup never fails the caller.
                var tracing = SystemManager.GetTracing(typeof(IDeviceChmStrategy));
                tracing.Error(ex.Message, ex);
            }
            
            return string.Empty;
        }

        /// <param name="device">The device.</param><param name="errorCode">The error code.</param><summary>
        /// Determines the encoded type for a device via an error code
        /// </summary>
        /// <returns>Returns the encoded type as a string, or string.Empty if the type could not be determined</returns>
        public string GetEncodedTypeForDevice(IDevice device, uint errorCode)
        {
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
            var parameterManager = SystemManager.GetService<IParameterManager>();
            var deviceModule = parameterManager.GetDeviceModule(parameter);
            if (deviceModule != null)
            {
                var deviceModuleManager = SystemManager.GetService<IDeviceModuleManager>();
                var deviceModuleSlot = deviceModuleManager.GetSlot(deviceModule);
                if (deviceModuleSlot != null)
                {
                    // The offset comes from the slot holding the module that owns the parameter; a
                    // parameter not on a module, or a module with no slot, gives 0.
                    return deviceModuleSlot.Offset;
                }
            }

            return 0;
        }

        /// <param name="device">The device.</param><param name="errorCode">The error code.</param><summary>
        /// Determines the topicID for a device via an error code
        /// </summary>
        /// <returns>Returns the TopicId as a nullable integer, or null if the TopicId could not be determined</returns>
        public int? GetTopicIdFromErrorCode(IDevice device, uint errorCode)
        {
            if (device == null)
            {
                return null;
            }

            try
            {
                var internalErrorNumber = errorCode & 0x3FFFFFF;
                // Combined masks keep only the low 24 bits, dropping the slot's upper bits.
                // Example: 0x00C80001 gives topic 0xC80001 = 13107201; always non-negative, so the
                // cast cannot overflow.
                return (int)(internalErrorNumber & 0xFFFFFF);
            }
            catch (Exception ex)
            {
                var trace = SystemManager.GetTracing(typeof(IDeviceChmStrategy));
                trace.Error(ex.Message, ex);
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
                this.deviceModuleEncodedType = string.Empty;
            }
        }
    }
}
