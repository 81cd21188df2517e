/*
 * Settings initializer contract: an applicability flag and an Apply call that returns an
 * initializer response.
 */
using FenveZa.GuidedSetup.Shared.Initializers;

namespace FenveZa.GuidedSetup.Shared.Initializers.SettingsInitializers
{
    public interface ISettingsInitializer
    {
        bool IsApplicable { get; }

        IInitializerResponse Apply();
    }
}
