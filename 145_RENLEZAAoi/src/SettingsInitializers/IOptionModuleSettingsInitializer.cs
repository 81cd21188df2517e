/*
 * Settings initializer for option modules; its Apply and Remove each take the selected Ethernet
 * device and return a settings response.
 */
using FenveZa.Connect.Extensions;

namespace RENLEZA.Aoi.SettingsInitializers
{
    public interface IOptionModuleSettingsInitializer : ISettingsInitializer
    {
        ISettingsInitializerResponse Apply(IConnectDevice selectedEthernetDevice);

        ISettingsInitializerResponse Remove(IConnectDevice selectedEthernetDevice);
    }
}
