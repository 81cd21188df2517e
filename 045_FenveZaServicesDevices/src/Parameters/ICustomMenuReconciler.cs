/*
 * Reconciles custom menus between a physical drive and another device, returning a bool.
 */
namespace FenveZa.Services.Devices.Parameters
{
    using FenveZa.Devices;

    public interface ICustomMenuReconciler
    {
        bool Reconcile(IDevice physicalDrive, IDevice drive);
    }
}
