/*
 * Maps an encoded type string to the 9400 product line and to one of four device-type names chosen
 * by the character at index 5. It also offers a table from lower-case keys to those names. The
 * hint encoded type and the module offset come from the parameter's device module when
 * SystemManager's parameter service finds one, otherwise from the device itself with an offset of
 * 0. No state is kept between calls.
 */
using System;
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
    /// Class strategy for the 9400 hints, but strategy pattern is used here for realize the IDeviceHintsStrategy
    /// <see cref="IDeviceHintsStrategy"/>
    /// </summary>
    public class Device9400HintsStrategy : IDeviceHintsStrategy
    {
        public string GetProductLine(string encodedType)
        {
            // Null encodedType throws; the test is a case-insensitive "E94" or "9400" prefix, so the
            // product line name itself (as TDInfoReader passes it) is answered too.
            if (encodedType.StartsWith("E94", StringComparison.OrdinalIgnoreCase) || encodedType.StartsWith("9400", StringComparison.OrdinalIgnoreCase))
            {
                return "9400";
            }
            return string.Empty;
        }

        public string GetTDInfoDeviceType(string encodedType)
        {
            // Index 5 must exist, hence the length check: "E94ABH" has H at index 5 and so gives
            // HighLine, while "9400", which GetProductLine accepts, is too short and gives
            // string.Empty.
            if (string.IsNullOrEmpty(encodedType) || encodedType.Length < 6) return string.Empty;
            var partName = encodedType.ToUpperInvariant().Substring(5, 1);
            switch (partName)
            {
                case "H":
                    return "HighLine";
                case "P":
                    return "PLC";
                case "S":
                    return "StateLine";
                case "R":
                    return "VRModul";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Built anew on each read; keys are lower-case and looked up with the default
        /// case-sensitive comparer, and the values are exactly the four names GetTDInfoDeviceType
        /// can return.
        /// </summary>
        public Dictionary<string, string> TDInfoDeviceTypeDictionary
        {
            get
            {
                return new Dictionary<string, string>
                {
                    {
                        "stateline", "StateLine"
                    },
                    {
                        "highline", "HighLine"
                    },
                    {
                        "plc", "PLC"
                    },
                    {
                        "vrmodul", "VRModul"
                    }
                };
            }
        }

        /// <summary>
        /// A module parameter takes the module's encoded type; only parameters without a module
        /// fall back to the device.
        /// </summary>
        public string GetEncodedTypeForHint(IDevice device, IParameter parameter)
        {
            var descriptionManager = SystemManager.GetService<IDescriptionManager>();
            var parameterManager = SystemManager.GetService<IParameterManager>();
            var deviceModule = parameterManager.GetDeviceModule(parameter);

            if (deviceModule != null)
            {
                return descriptionManager.GetDescription(deviceModule).Identity.EncodedType;
            }

            return descriptionManager.GetDescription(device).Identity.EncodedType;
        }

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
                    return deviceModuleSlot.Offset;
                }
            }

            // 0 covers both a parameter with no module and a module without a slot.
            return 0;
        }
    }
}
