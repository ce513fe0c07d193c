using System.Collections.Generic;
using Lanrovel.Model.Device;
using Lanrovel.Model.Parameter;

namespace Lanrovel.Services.HelpManager.Strategies
{
    /// <summary>
    /// Product line specific rules for the parameter hint texts.
    /// </summary>
    public interface IDeviceHintsStrategy
    {
        /// <summary>
        /// Gets the product line of an encoded type, or string.Empty when it is not this one.
        /// </summary>
        string GetProductLine(string encodedType);

        /// <summary>
        /// Gets the TDInfo device type of an encoded type.
        /// </summary>
        string GetTDInfoDeviceType(string encodedType);

        /// <summary>
        /// Gets the TDInfo device flags (attribute names) with their device types.
        /// </summary>
        Dictionary<string, string> TDInfoDeviceTypeDictionary { get; }

        /// <summary>
        /// Gets the encoded type whose hint texts a parameter takes.
        /// </summary>
        string GetEncodedTypeForHint(IDevice device, IParameter parameter);

        /// <summary>
        /// Gets the code offset of the module a parameter belongs to.
        /// </summary>
        int GetModuleOffset(IDevice device, IParameter parameter);
    }
}
