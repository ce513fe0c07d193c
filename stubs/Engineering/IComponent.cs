// Stand-in for the host tool (not part of this project): only the members the help manager calls.
namespace Lanrovel.Engineering
{
    /// <summary>
    /// A component that the host tool starts once its services are registered.
    /// </summary>
    public interface IComponent
    {
        /// <summary>
        /// Called by the host after the component was created.
        /// </summary>
        void StartUp();
    }
}
