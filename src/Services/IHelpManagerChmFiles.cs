using Lanrovel.Model.Device;
using Lanrovel.Model.Parameter;

namespace Lanrovel.Services.HelpManager
{
    /// <summary>
    /// Opens compiled help or PDF help for parameters, devices, modules, error codes, device
    /// libraries and topic ids.
    /// </summary>
    public interface IHelpManagerChmFiles
    {
        /// <summary>
        /// Registers a help application parameter provider.
        /// </summary>
        void Register(IHelpApplicationParameterProvider helpApplicationParameterProvider);

        /// <summary>
        /// Unregisters a help application parameter provider.
        /// </summary>
        void UnRegister(IHelpApplicationParameterProvider helpApplicationParameterProvider);

        /// <summary>
        /// Sets whether the software product uses parameter hints.
        /// </summary>
        void SetProductUsesParameterHintFeature(bool bUsesParameterHints);

        /// <summary>
        /// Checks whether help exists for a parameter.
        /// </summary>
        bool HelpFileExists(IParameter parameter, HelpFileSearchPrecision helpFileSearchPrecision);

        /// <summary>
        /// Checks whether help exists for a device.
        /// </summary>
        bool HelpFileExists(IDevice device, HelpFileSearchPrecision helpFileSearchPrecision);

        /// <summary>
        /// Checks whether help exists for a device module.
        /// </summary>
        bool HelpFileExists(IDeviceModule deviceModule, HelpFileSearchPrecision helpFileSearchPrecision);

        /// <summary>
        /// Shows the help of a parameter.
        /// </summary>
        bool ShowHelp(IParameter parameter);

        /// <summary>
        /// Shows the help of a device.
        /// </summary>
        bool ShowHelp(IDevice device);

        /// <summary>
        /// Shows the help of a device at a keyword.
        /// </summary>
        bool ShowHelp(IDevice device, string keyword);

        /// <summary>
        /// Shows the help of a device at a topic id.
        /// </summary>
        bool ShowHelp(IDevice device, int topicId);

        /// <summary>
        /// Shows the help of a device error code.
        /// </summary>
        bool ShowErrorHelp(IDevice device, uint errorCode);

        /// <summary>
        /// Shows help by encoded types, topic id, keyword and tech application id.
        /// </summary>
        bool ShowHelp(string encodedTypeDevice, string encodedTypeDeviceModule, string topicId, string keyword, string techApplicationId);

        /// <summary>
        /// Shows the help of a device library at a topic id.
        /// </summary>
        bool ShowHelp(string encodedTypeDeviceLib, string topicId);

        /// <summary>
        /// Shows help at a topic id in a target context.
        /// </summary>
        bool ShowTopicIdHelp(object helpObject, int topicId, HelpTargetContext helpTargetContext);
    }
}
