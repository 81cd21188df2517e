using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.Virgo.Views.Options.MCiViews.ViewModels
{
    /// <summary>
    /// This class exists as there is no mechanism for a parameter to remain unchanged but for it's view
    /// components to be updated. This allows us to instantiate a parameter with a device and call SetMonitoring
    /// for the device parameter essentially bypassing the need for the device parameter to be updating and the
    /// view to be shown
    /// </summary>
    public class MonitoredParameter : ParameterViewModelBase
    {
        /// <summary>
        /// Binds to a menu and parameter number on the given parameter source.
        /// </summary>
        public MonitoredParameter(int menu, int parameter, IParameters source)
            : base(menu, parameter, source)
        {

        }

        public MonitoredParameter(IParameter parameter, IDevice device)
            : base(parameter, device)
        {

        }

        /// <summary>
        /// Every value is reported valid, so these display-only parameters never show a validation
        /// error.
        /// </summary>
        public override UiValidStatus CheckParameterState(object checkObject)
        {
            return UiValidStatus.Valid;
        }

        public override string LogicErrorText { get; protected set; }
    }
}
