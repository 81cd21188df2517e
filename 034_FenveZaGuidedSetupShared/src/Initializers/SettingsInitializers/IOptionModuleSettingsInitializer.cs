/*
 * Settings initializer variant whose Apply and Remove take the selected Ethernet device, alongside
 * the parameterless Apply it inherits.
 */
using FenveZa.Connect.Extensions;

namespace FenveZa.GuidedSetup.Shared.Initializers.SettingsInitializers
{
    public interface IOptionModuleSettingsInitializer : ISettingsInitializer
    {
        IInitializerResponse Apply(IConnectDevice selectedEthernetDevice);

        IInitializerResponse Remove(IConnectDevice selectedEthernetDevice);
    }
}
