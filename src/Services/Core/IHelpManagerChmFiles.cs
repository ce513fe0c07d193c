namespace Lanrovel.Services.HelpManager.Core
{
    /// <summary>
    /// Opens the main help and the product help at a topic id.
    /// </summary>
    public interface IHelpManagerChmFiles
    {
        /// <summary>
        /// Shows the main help (Help) or the product help (Page) at a topic id.
        /// </summary>
        bool ShowTopicIdHelp(int topicId, HelpTargetContext helpTargetContext);
    }
}
