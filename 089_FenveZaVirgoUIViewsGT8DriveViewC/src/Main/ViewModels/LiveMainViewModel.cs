/*
 * Abstract step between MainViewModel and concrete live views; it adds no members and only exposes
 * a protected constructor.
 */
namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Main.ViewModels
{
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Utilities;

    public abstract class LiveMainViewModel : MainViewModel
    {
        protected LiveMainViewModel()
        {
        }
    }
}
