/*
 * Supplies help-file lookup data for devices whose encoded type starts with "E84": the device and
 * module encoded types, the slot offset of a module, and topic ids taken from error codes. The
 * device and module type lookups share one cache keyed on the last parameter seen.
 * IsModuleParameter and both parameter-based encoded-type getters refill that cache through
 * FindEncodedTypes whenever they get a different parameter, so they agree for the same parameter.
 * The error-code and offset methods always query the services directly and never touch the cache.
 */
using Lanrovel.Engineering;
using Lanrovel.Model.Device;
using Lanrovel.Model.Parameter;
using Lanrovel.Services.HelpManager.Strategies;

namespace Lanrovel.Implementations.HelpManager.Strategies
{
    public class Device8400ChmStrategy : IDeviceChmStrategy
    {
        #region Fields

        private string deviceEncodedType;
        private string deviceModuleEncodedType;
        /// <summary>
        /// Last parameter the cached fields were computed for; compared by reference, and the
        /// device is not part of the key.
        /// </summary>
        private IParameter actualParameter;
        private bool isModule;

        #endregion

        #region Properties

        public bool IsProductLineForStrategy(string encodedType)
        {
            // Matching ignores case, so "e84abc" qualifies; null or empty input returns false.
            return !string.IsNullOrEmpty(encodedType) && encodedType.StartsWith("E84", System.StringComparison.OrdinalIgnoreCase);
        }

        public bool IsModuleParameter(IDevice device, IParameter parameter)
        {
            // A call with the same parameter but another device returns the first device's values,
            // because only the parameter is compared.
            if (this.actualParameter == null || this.actualParameter != parameter)
            {
                this.FindEncodedTypes(device, parameter);
                this.actualParameter = parameter;
            }

            return this.isModule;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the EncodedType for a device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The EncodedType.</returns>
        public string GetEncodedTypeForDevice(IDevice device, IParameter parameter)
        {
            if (this.actualParameter == null || this.actualParameter != parameter)
            {
                this.FindEncodedTypes(device, parameter);
                this.actualParameter = parameter;
            }

            return this.deviceEncodedType;
        }

        /// <summary>
        /// Always empty, because module error codes are not shown in the device panel.
        /// </summary>
        public string GetEncodedTypeForDeviceModule(IDevice device, uint errorCode)
        {
            // Error codes for module are not specified in device panel.            
            return string.Empty;
        }

        /// <summary>
        /// Looks the type up fresh and leaves the parameter cache untouched, so it can be mixed
        /// with the cached getters freely.
        /// </summary>
        public string GetEncodedTypeForDevice(IDevice device, uint errorCode)
        {
            if (device == null)
            {
                return string.Empty;
            }

            var descriptionManager = SystemManager.GetService<Lanrovel.Services.Device.IDescriptionManager>();
            return descriptionManager.GetDescription(device).Identity.EncodedType;
        }

        /// <summary>
        /// Returns the EncodedType for a device module.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The EncodedType.</returns>
        public string GetEncodedTypeForDeviceModule(IDevice device, IParameter parameter)
        {
            if (this.actualParameter == null || this.actualParameter != parameter)
            {
                this.FindEncodedTypes(device, parameter);
                this.actualParameter = parameter;
            }

            return this.deviceModuleEncodedType;
        }

        /// <summary>
        /// Returns 0 both when the parameter belongs to no module and when the module has no slot.
        /// </summary>
        public int GetModuleOffset(IDevice device, IParameter parameter)
        {
            var parameterManager = SystemManager.GetService<Lanrovel.Services.Parameter.IParameterManager>();
            IDeviceModule module = parameterManager.GetDeviceModule(parameter);
            if (module != null)
            {
                var moduleManager = SystemManager.GetService<Lanrovel.Services.Device.IDeviceModuleManager>();
                var slot = moduleManager.GetSlot(module);
                if (slot != null)
                {
                    return slot.Offset;
                }
            }

            return 0;
        }

        public int? GetTopicIdFromErrorCode(IDevice device, uint errorCode)
        {
            // The raw code is the topic id; codes above int.MaxValue wrap to negative values in
            // the unchecked cast, as in the default strategy.
            return (int)errorCode;
        }

        /// <summary>
        /// Sets all three fields in one pass, so the device type, the module flag and the module
        /// type always describe the same parameter.
        /// </summary>
        private void FindEncodedTypes(IDevice device, IParameter parameter)
        {
            var descriptionManager = SystemManager.GetService<Lanrovel.Services.Device.IDescriptionManager>();
            var parameterManager = SystemManager.GetService<Lanrovel.Services.Parameter.IParameterManager>();

            IDeviceModule module = parameterManager.GetDeviceModule(parameter);
            // The device type is refreshed on every call, even when the parameter has no module.
            this.deviceEncodedType = descriptionManager.GetDescription(device).Identity.EncodedType;
            if (module != null)
            {
                this.isModule = true;
                this.deviceModuleEncodedType = descriptionManager.GetDescription(module).Identity.EncodedType;
            }
            else
            {
                this.isModule = false;
                // An empty module type goes with isModule false, so callers can test either one.
                this.deviceModuleEncodedType = string.Empty;
            }
        }

        #endregion
    }
}
