/*
 * Extends settings initializers with applying and removing settings for a selected Ethernet
 * device, each returning an IInitializerResponse.
 */
using FenveZa.Connect.Extensions;

namespace RENLEZA.Aoi.Initializers.SettingsInitializers
{
    public interface IOptionModuleSettingsInitializer : ISettingsInitializer
    {
        IInitializerResponse Apply(IConnectDevice selectedEthernetDevice);
        IInitializerResponse Remove(IConnectDevice selectedEthernetDevice);
    }
}
