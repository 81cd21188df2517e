/*
 * Builds the feedback view's main model, exported under two view keys with a new instance for each
 * view. The two freeze inputs are created at construction. When InitialiseMain runs, it builds the
 * position interfaces, initialises them and the freeze inputs with one shared parameter factory,
 * and selects the first interface.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Main.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Parameters;
using FenveZa.Virgo.UI.Views.GT8.Feedback.PositionInterfaces;

namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels
{
    /// <summary>
    /// Main view model of the feedback view (the keys equal the ViewIds of NonElevatorFeedbackViewInfo
    /// and ElevatorFeedbackViewInfo): the drive's and encoder modules' position interfaces with
    /// their parameters, and the two freeze inputs.
    /// </summary>
    [ExportDriveView("Virgo.UI.Views.GT8.Feedback")]
    [Export("Virgo.UI.Views.Elevator.Feedback", typeof(IView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FeedbackViewModel : CachedMainViewModel
    {
        private PositionInterfaceViewModel _selectedPositionInterface;

        public FeedbackViewModel()
        {
            // Created here so the properties are never null and can stay read-only, but they hold
            // no parameters until InitialiseMain initialises them.
            FreezeInput1 = new FreezeInputViewModel(FreezeInputType.Freeze1);
            FreezeInput2 = new FreezeInputViewModel(FreezeInputType.Freeze2);
        }

        public ObservableCollection<PositionInterfaceViewModel> PositionInterfaces { get; private set; }

        public PositionInterfaceViewModel SelectedPositionInterface
        {
            get { return _selectedPositionInterface; }
            set
            {
                // There is no equality check, so setting the same interface again still raises a
                // notification.
                _selectedPositionInterface = value;
                RaisePropertyChanged(() => SelectedPositionInterface);
            }
        }

        public FreezeInputViewModel FreezeInput1 { get; }

        public FreezeInputViewModel FreezeInput2 { get; }

        protected override void InitialiseMain()
        {
            var parameterFactory = new ParameterFactory(this);

            PositionInterfaces = new PositionInterfaceFactory(this).CreatePositionInterfaces();
            foreach (PositionInterfaceViewModel positionInterface in PositionInterfaces)
            {
                positionInterface.Initialise(parameterFactory);
            }

            // Null when no position interface was created.
            SelectedPositionInterface = PositionInterfaces.FirstOrDefault();

            FreezeInput1.Initialise(parameterFactory);
            FreezeInput2.Initialise(parameterFactory);
        }
    }
}
