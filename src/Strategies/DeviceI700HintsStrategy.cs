using System;
using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Model.Device;
using Lanrovel.Model.Parameter;
using Lanrovel.Services.Device;
using Lanrovel.Services.HelpManager.Strategies;

namespace Lanrovel.Implementations.HelpManager.Strategies
{
    /// <summary>
    /// Class strategy for the i700 hints, but strategy pattern is used here for realize the IDeviceHintsStrategy
    /// <see cref="IDeviceHintsStrategy"/>
    /// </summary>
    public class DeviceI700HintsStrategy : IDeviceHintsStrategy
    {
        public string GetProductLine(string encodedType)
        {
            // Null encodedType throws; the prefix matches the one used by the i700 help strategy, and
            // the product line name itself (as TDInfoReader passes it) is answered too.
            if (encodedType.StartsWith("6907000", StringComparison.OrdinalIgnoreCase) || encodedType.StartsWith("i700", StringComparison.OrdinalIgnoreCase))
            {
                return "i700";
            }
            return string.Empty;
        }

        public string GetTDInfoDeviceType(string encodedType)
        {
            // Types from 6 to 8 characters pass the length guard but only the two exact
            // 8-character codes match; anything else gives string.Empty.
            if (string.IsNullOrEmpty(encodedType) || encodedType.Length < 6) return string.Empty;
            var modelCode = encodedType.ToUpperInvariant();
            switch (modelCode)
            {
                case "69070001":
                    return "SingleAxis";
                case "69070002":
                    return "DoubleAxis";
                default:
                    return string.Empty;
            }
        }

        public Dictionary<string, string> TDInfoDeviceTypeDictionary
        {
            get
            {
                // Keys start in lower case and the default comparer is case-sensitive, so
                // "SingleAxis" is not a key.
                return new Dictionary<string, string>
                {
                    {
                        "singleAxis", "SingleAxis"
                    },
                    {
                        "doubleAxis", "DoubleAxis"
                    }
                };
            }
        }

        public string GetEncodedTypeForHint(IDevice device, IParameter parameter)
        {
            var descriptionManager = SystemManager.GetService<IDescriptionManager>();

            // The parameter is ignored; i700 hints always use the device type, and the offset
            // below is always 0.
            return descriptionManager.GetDescription(device).Identity.EncodedType;
        }

        public int GetModuleOffset(IDevice device, IParameter parameter)
        {
            return 0;
        }
    }
}
