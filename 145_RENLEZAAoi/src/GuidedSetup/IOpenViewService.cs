/*
 * Opens a view picked by its string identifier.
 */
namespace RENLEZA.Aoi.GuidedSetup
{
    public interface IOpenViewService
    {
        void OpenView(string viewIdentifier);
    }
}
