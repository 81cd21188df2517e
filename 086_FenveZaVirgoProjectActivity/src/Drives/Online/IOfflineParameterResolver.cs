/*
 * Resolves an offline device's parameters against an online device, returning a bool result.
 */
using FenveZa.Devices;

namespace FenveZa.Virgo.ProjectActivity.Drives.Online
{
    public interface IOfflineParameterResolver
    {
        #region Methods

        bool Resolve(IDevice onlineDrive, IDevice offlineDrive);

        #endregion
    }
}
