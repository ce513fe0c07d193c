using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Model.Device;
using Lanrovel.Model.Parameter;
using Lanrovel.Services.Device;
using Lanrovel.Services.HelpManager.Strategies;
using Lanrovel.Services.Parameter;

namespace Lanrovel.Implementations.HelpManager.Strategies
{
    /// <summary>
    /// Class strategy for the default device, but strategy pattern is used here for realize the IDeviceHintsStrategy
    /// <see cref="IDeviceHintsStrategy"/>
    /// </summary>
    public class DeviceDefaultHintsStrategy : IDeviceHintsStrategy
    {
        /// <summary>
        /// Holds the last encoded type passed to GetProductLine or GetTDInfoDeviceType, and becomes
        /// the sole key and value of TDInfoDeviceTypeDictionary.
        /// </summary>
        private string _lastEncodedType;
        
        public string GetProductLine(string encodedType)
        {
            if (!string.IsNullOrEmpty(encodedType))
            {
                this._lastEncodedType = encodedType;
                // Any non-empty type is accepted as the fallback product line; empty or null gives
                // string.Empty.
                return "unknown";
            }
            return string.Empty;
        }

        public string GetTDInfoDeviceType(string encodedType)
        {
            if (string.IsNullOrEmpty(encodedType) || encodedType.Length < 3)
            {
                // Short or empty types are not remembered and leave the last encoded type as it
                // was.
                return string.Empty;
            }
            this._lastEncodedType = encodedType;
            return encodedType;
        }

        public Dictionary<string, string> TDInfoDeviceTypeDictionary
        {
            get
            {
                // Built fresh on each read from the last encoded type; if it is still null, the
                // initializer throws because a Dictionary key cannot be null.
                return new Dictionary<string, string>
                {
                    {
                        this._lastEncodedType, this._lastEncodedType
                    }
                };
            }
        }

        public string GetEncodedTypeForHint(IDevice device, IParameter parameter)
        {
            var descriptionManager = SystemManager.GetService<IDescriptionManager>();
            var parameterManager = SystemManager.GetService<IParameterManager>();
            // A module owning the parameter takes priority over the device for the hint's encoded
            // type.
            var deviceModule = parameterManager.GetDeviceModule(parameter);

            if (deviceModule != null)
            {
                return descriptionManager.GetDescription(deviceModule).Identity.EncodedType;
            }

            return descriptionManager.GetDescription(device).Identity.EncodedType;
        }

        public int GetModuleOffset(IDevice device, IParameter parameter)
        {
            return 0;
        }
    }
}
