// Stand-in for the host tool (not part of this project): only the members the help manager calls.
using System;

namespace Lanrovel.Engineering
{
    /// <summary>
    /// Marks a class as a component that the host tool loads.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ComponentAttribute : Attribute
    {
    }
}
