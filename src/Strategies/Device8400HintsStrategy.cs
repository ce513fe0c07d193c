/*
 * Maps an encoded type string to the 8400 product line and to a device-type name read from fixed
 * character positions. It also offers a lookup table from lower-case keys to those same names. The
 * two hint methods ask SystemManager for its services on every call. When the parameter has a
 * device module, that module supplies both the encoded type and, through its slot, the offset;
 * otherwise the device's own encoded type and an offset of 0 are used. No state is kept between
 * calls, so the methods can be called in any order.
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
    /// Class strategy for the 8400 hints, but strategy pattern is used here for realize the IDeviceHintsStrategy
    /// <see cref="IDeviceHintsStrategy"/>
    /// </summary>
    public class Device8400HintsStrategy : IDeviceHintsStrategy
    {
        public string GetProductLine(string encodedType)
        {
            // Null encodedType throws here; the test is a case-insensitive "E84" or "8400" prefix, so
            // the product line name itself (as TDInfoReader passes it) is answered too.
            if (encodedType.StartsWith("E84", StringComparison.OrdinalIgnoreCase) || encodedType.StartsWith("8400", StringComparison.OrdinalIgnoreCase))
            {
                return "8400";
            }
            // Any other input, including an empty string, gives string.Empty rather than null.
            return string.Empty;
        }

        public string GetTDInfoDeviceType(string encodedType)
        {
            // The checks below read positions 3, 5 to 6 and 6; types shorter than 8 characters give string.Empty.
            if (string.IsNullOrEmpty(encodedType) || encodedType.Length < 8) return string.Empty;
            // The character at index 3 picks the family: "A" or "D". Example: "E84AVBDE" gives
            // "A", then "BD" at 5 to 6 gives BaseLine_D.
            var partName = encodedType.ToUpperInvariant().Substring(3, 1);
            // The input is upper-cased before each Substring, so "e84avbde" matches the same cases
            // as "E84AVBDE".
            switch (partName)
            {
                case "A":
                    partName = encodedType.ToUpperInvariant().Substring(5, 2);
                    switch (partName)
                    {
                        case "BC":
                            return "BaseLine_C";
                        case "BD":
                            return "BaseLine_D";
                        case "SC":
                        case "SD":
                            return "StateLine";
                        // TC, TA and TP give the same result that the single-character fallback
                        // below gives for any T pair; the explicit cases only return earlier.
                        case "TC":
                        case "TA":
                        case "TP":
                            return "TopLine";
                        default:
                            // If the pair at 5 to 6 is not listed, the single character at 5
                            // decides, so "H?" gives HighLine_C and any other "T?" gives TopLine.
                            partName = encodedType.ToUpperInvariant().Substring(5, 1);
                            switch (partName)
                            {
                                case "H":
                                    return "HighLine_C";
                                case "T":
                                    return "TopLine";
                                default:
                                    return string.Empty;
                            }
                    }
                // The D family skips index 5 and reads only index 6, so a type with D at index 3
                // and S at index 6 gives Protec_SL whatever sits at index 5.
                case "D":
                    partName = encodedType.ToUpperInvariant().Substring(6, 1);
                    switch (partName)
                    {
                        case "H":
                            return "Protec_HL";
                        case "S":
                            return "Protec_SL";
                        case "E":
                            return "Protec_EMS";
                        case "V":
                            return "Motec";
                        default:
                            return string.Empty;
                    }
                // Any other character at index 3 gives string.Empty; "84001234", which
                // GetProductLine accepts, has 0 there and so gets no device type.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// A new dictionary is built on each read, so a caller that changes it does not affect
        /// later readers. It uses the default comparer, so keys must match case exactly. Its values
        /// are the names GetTDInfoDeviceType returns, except Protec_EMS, which has no entry, and
        /// the highline key maps to HighLine_C.
        /// </summary>
        public Dictionary<string, string> TDInfoDeviceTypeDictionary
        {
            get
            {
                return new Dictionary<string, string>
                {
                    {
                        "baseline_d", "BaseLine_D"
                    },
                    {
                        "baseline_c", "BaseLine_C"
                    },
                    {
                        "motec", "Motec"
                    },
                    {
                        "stateline", "StateLine"
                    },
                    {
                        "protec_sl", "Protec_SL"
                    },
                    {
                        "protec_hl", "Protec_HL"
                    },
                    {
                        "highline", "HighLine_C"
                    },
                    {
                        "Topline", "TopLine"
                    }
                };
            }
        }

        /// <summary>
        /// When the parameter belongs to a device module, the module's description supplies the
        /// encoded type, so hints for a module parameter follow the module rather than the base
        /// device; otherwise the device's own encoded type is used.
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

        /// <summary>
        /// Returns the offset of the slot that holds the parameter's module; 0 results both when
        /// the parameter has no module and when the module has no slot, so these cases look the
        /// same as a real offset of 0.
        /// </summary>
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

            return 0;
        }
    }
}
