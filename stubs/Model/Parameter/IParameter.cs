// Stand-in for the host tool (not part of this project): only the members the help manager calls.
namespace Lanrovel.Model.Parameter
{
    /// <summary>
    /// A parameter of a device or module.
    /// </summary>
    public interface IParameter
    {
    }
}
