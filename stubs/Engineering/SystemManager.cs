// Stand-in for the host tool (not part of this project): only the members the help manager calls.
using System;
using Unity;

namespace Lanrovel.Engineering
{
    /// <summary>
    /// The host's service registry, backed by a Unity container that the host fills.
    /// </summary>
    public static class SystemManager
    {
        /// <summary>
        /// The container holding the host's services.
        /// </summary>
        private static IUnityContainer container;

        /// <summary>
        /// Gets whether the host has handed in its services.
        /// </summary>
        public static bool IsInitialized
        {
            get { return container != null; }
        }

        /// <summary>
        /// Hands in the container with the host's services.
        /// </summary>
        public static void Initialize(IUnityContainer services)
        {
            container = services;
        }

        /// <summary>
        /// Gets a registered service, or default when none is registered.
        /// </summary>
        public static T GetService<T>()
        {
            return IsInitialized && container.IsRegistered<T>() ? container.Resolve<T>() : default(T);
        }

        /// <summary>
        /// Fills the [Dependency] properties of a component with the registered services.
        /// </summary>
        public static void InjectServices(object component)
        {
            container.BuildUp(component.GetType(), component);
        }

        /// <summary>
        /// Gets the tracing of an instance, or of a type.
        /// </summary>
        public static ITracing GetTracing(object source)
        {
            return new Tracing(source as Type ?? source.GetType());
        }
    }
}
