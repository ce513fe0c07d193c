using Lanrovel.Model.Device;
using Lanrovel.Model.Parameter;
using Lanrovel.Services.HelpManager;

namespace HelpManagerExample
{
    /// <summary>
    /// Answers one tech application id and topic id for every parameter of its device.
    /// </summary>
    public class ExampleHelpApplicationParameterProvider : IHelpApplicationParameterProvider
    {
        /// <summary>
        /// The tech application id answered.
        /// </summary>
        private readonly string techApplicationId;

        /// <summary>
        /// The topic id answered.
        /// </summary>
        private readonly int topicId;

        /// <summary>
        /// Creates the provider for a device.
        /// </summary>
        public ExampleHelpApplicationParameterProvider(IDevice device, string techApplicationId, int topicId)
        {
            this.Device = device;
            this.techApplicationId = techApplicationId;
            this.topicId = topicId;
        }

        public IDevice Device { get; }

        public string GetTechApplicationId(IParameter parameter)
        {
            return this.techApplicationId;
        }

        public int GetTopicId(IParameter parameter)
        {
            return this.topicId;
        }
    }
}
