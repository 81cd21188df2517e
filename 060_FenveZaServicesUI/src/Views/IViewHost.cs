/*
 * A view that holds another view and also provides selection and ribbon context tabs. It has an id
 * and switches for the comms-loss and incompatible-mode overlays.
 */
namespace FenveZa.Services.UI.Views
{
    public interface IViewHost : IView, IViewEvents,
                                 FenveZa.ActivityShell.Application.Objects.IDelegatingSelectionProvider,
                                 FenveZa.ActivityShell.UI.Ribbon.IRibbonContextTabProvider
    {
        string HostId { get; }

        IView HostedView { get; set; }

        bool EnableCommsLossOverlay { get; set; }

        bool EnableIncompatibleModeOverlay { get; set; }
    }
}
