/*
 * Recognises i500 encoded types by an IOFW5 or i500 prefix and turns the five-character model code
 * inside them into a readable device-type name. A lookup table maps underscore keys to those
 * names. Unlike the module-aware strategies, the hint encoded type always comes from the device's
 * own description and the module offset is always 0, so the parameter argument is ignored. No
 * state is kept between calls.
 */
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
    /// Class strategy for the i500 hints, but strategy pattern is used here for realize the IDeviceHintsStrategy
    /// <see cref="IDeviceHintsStrategy"/>
    /// </summary>
    public class DeviceI500HintsStrategy : IDeviceHintsStrategy
    {
        /// <summary>
        /// Contains the string identifying i500 encodedtypes
        /// </summary>
        private const string EncodedTypePrefixFori500 = "IOFW5";

        public string GetProductLine(string encodedType)
        {
            if (string.IsNullOrEmpty(encodedType))
            {
                // Null and empty input return here before StartsWith is reached, so no exception
                // is thrown.
                return string.Empty;
            }
            else if (encodedType.StartsWith(EncodedTypePrefixFori500, StringComparison.OrdinalIgnoreCase) || encodedType.StartsWith("i500", StringComparison.OrdinalIgnoreCase))
            {
                // Both prefixes are compared case-insensitively, so "iofw5..." and "I500..." both
                // give i500.
                return "i500";
            }
            return string.Empty;
        }

        public string GetTDInfoDeviceType(string encodedType)
        {
            if (string.IsNullOrEmpty(encodedType) || encodedType.Length < 6) return string.Empty;
            // Substring(4, 5) below needs at least 9 characters, so types of 6 to 8 characters are
            // still treated as i500 but left unnamed, while shorter ones give string.Empty. So
            // "i500" alone gives string.Empty, and "i500 compact" gives " COMP" as its model code
            // and thus "unknown i500".
            if (encodedType.Length < 9) return "unknown i500";
            // Characters 4 to 8 form the model code. Example: "IOFW50AC1..." gives "50AC1", so
            // i500 compact Can; unlisted codes give "unknown i500".
            var modelCode = encodedType.ToUpperInvariant().Substring(4, 5);
            // The model code starts at index 4, the last character of the IOFW5 prefix, which is
            // why every listed code begins with 5.
            switch (modelCode)
            {
                case "50A01":
                    return "i500 compact No Bus";
                case "50AC1":
                    return "i500 compact Can";
                case "50AW1":
                    return "i500 compact Modbus";
                case "51AC2":
                    return "i500 Can application IO";
                case "51AC1":
                    return "i500 Can standard IO";
                case "51AW2":
                    return "i500 Modbus standard IO";
                case "51A02":
                    return "i500 No Bus application IO";
                case "51A01":
                    return "i500 No Bus standard IO";
                case "51AP2":
                    return "i500 Profibus application IO";
                case "51AP1":
                    return "i500 Profibus standard IO";
                default:
                    return "unknown i500";
            }
        }

        /// <summary>
        /// Keys use underscores where the values use spaces and keep mixed case; the default
        /// comparer makes lookups case-sensitive. A new dictionary is returned on each read.
        /// </summary>
        public Dictionary<string, string> TDInfoDeviceTypeDictionary
        {
            get
            {
                // The Modbus application IO entry has no matching model code above; it can only
                // be reached through this dictionary.
                return new Dictionary<string, string>
                {
                    {
                        "i500_compact_No_Bus", "i500 compact No Bus"
                    },
                    {
                        "i500_compact_Can", "i500 compact Can"
                    },
                    {
                        "i500_compact_Modbus", "i500 compact Modbus"
                    },
                    {
                        "i500_Can_application_IO", "i500 Can application IO"
                    },
                    {
                        "i500_Modbus_application_IO", "i500 Modbus application IO"
                    },
                    {
                        "i500_Can_standard_IO", "i500 Can standard IO"
                    },
                    {
                        "i500_Modbus_standard_IO", "i500 Modbus standard IO"
                    },
                    {
                        "i500_No_Bus_application_IO", "i500 No Bus application IO"
                    },
                    {
                        "i500_No_Bus_standard_IO", "i500 No Bus standard IO"
                    },
                    {
                        "i500_Profibus_application_IO", "i500 Profibus application IO"
                    },
                    {
                        "i500_Profibus_standard_IO", "i500 Profibus standard IO"
                    },
                    {
                        "unknown_i500", "unknown i500"
                    }
                };
            }
        }

        /// <summary>
        /// The parameter is not consulted, so a parameter on a module still gets the base device's
        /// encoded type.
        /// </summary>
        public string GetEncodedTypeForHint(IDevice device, IParameter parameter)
        {
            var descriptionManager = SystemManager.GetService<IDescriptionManager>();

            return descriptionManager.GetDescription(device).Identity.EncodedType;
        }

        public int GetModuleOffset(IDevice device, IParameter parameter)
        {
            // Always 0, matching GetEncodedTypeForHint, which never looks at modules.
            return 0;
        }
    }
}
