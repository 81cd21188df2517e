/*
 * A feature with hooks called with the project on creation and on loading.
 */
using FenveZa.Services.Devices;
using FenveZa.Devices;

namespace FenveZa.Virgo.ProjectActivity.Features
{
    public interface IProjectFeature : IFeature
    {
        void OnProjectCreation(IProject project);

        void OnProjectLoading(IProject project);
    }
}
