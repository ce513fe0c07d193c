using Lanrovel.Model.Device;
using Lanrovel.Model.Parameter;

namespace Lanrovel.Services.HelpManager
{
    /// <summary>
    /// Maps the parameters of a device to the help of a technology application.
    /// </summary>
    public interface IHelpApplicationParameterProvider
    {
        /// <summary>
        /// Gets the device the provider answers for.
        /// </summary>
        IDevice Device { get; }

        /// <summary>
        /// Gets the technology application id of a parameter.
        /// </summary>
        string GetTechApplicationId(IParameter parameter);

        /// <summary>
        /// Gets the topic id of a parameter.
        /// </summary>
        int GetTopicId(IParameter parameter);
    }
}
