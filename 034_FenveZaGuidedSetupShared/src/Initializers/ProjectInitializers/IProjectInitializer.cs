/*
 * Project initializer contract: an applicability flag plus an Apply call that returns an
 * initializer response.
 */
using FenveZa.GuidedSetup.Shared.Initializers;

namespace FenveZa.GuidedSetup.Shared.Initializers.ProjectInitializers
{
    public interface IProjectInitializer
    {
        bool IsApplicable { get; }

        IInitializerResponse Apply();
    }
}
