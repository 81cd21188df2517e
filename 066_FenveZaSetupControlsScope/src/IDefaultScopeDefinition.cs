using FenveZa.Devices;

namespace FenveZa.Setup.Controls.Scope
{
    /// <summary>
    /// Puts the default scope definition for a device back in place of the current one.
    /// </summary>
    public interface IDefaultScopeDefinition
    {
        void Default(IDevice device);
    }
}
