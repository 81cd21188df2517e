using FenveZa.Menus;

namespace FenveZa.Parameters
{
    /// <summary>
    /// A set of parameters reached by menu and parameter number or name, with block reads and
    /// writes.
    /// </summary>
    public interface IParameters : IDeviceParameterAccessor, IMenuAccessor, IParameterBlockValues
    {
    }
}
