/*
 * Builds the apply-setup coordinator from a connected device, a command factory, a helper and a
 * parameter model factory, then runs Initialize. When a watched parameter reports a change to its
 * Value, ControlModeParamOnPropertyChanged runs Initialize again and announces FlowItems as
 * changed, so bound views re-read the flow collection.
 */
using System.ComponentModel;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.HVAC.Enums;
using FenveZa.GuidedSetup.HVAC.Fields.HandOffAuto;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.Coordinators.ApplySetup;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.GuidedSetup.Shared.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.GuidedSetup.Shared.Factories;

namespace FenveZa.GuidedSetup.HVAC.Coordinators.ApplySetup
{
  public partial class ApplySetupCoordinator : CoordinatorBase, IApplySetupCoordinator
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ApplySetupCoordinator" /> class.
    /// </summary>
    /// <param name="connectDevice">The connected device<see cref="IConnectDevice" />.</param>
    /// <param name="commandAutoFactory">The command factory<see cref="ICommandAutoFactory" />.</param>
    /// <param name="coordinatorHelper">The apply setup helper<see cref="IApplySetupCoordinatorHelper" />.</param>
    /// <param name="parameterModelFactory">The parameter model factory<see cref="IParameterModelFactory" />.</param>
    public ApplySetupCoordinator(IConnectDevice connectDevice, ICommandAutoFactory commandAutoFactory, IApplySetupCoordinatorHelper coordinatorHelper,
      IParameterModelFactory parameterModelFactory)
    {
      _connectDevice = connectDevice;
      _commandAutoFactory = commandAutoFactory;
      _coordinatorHelper = coordinatorHelper;
      _parameterModelFactory = parameterModelFactory;
      // Runs after all four dependencies are stored, so Initialize can use any of them.
      Initialize();
    }
    #endregion Constructors

    #region Private Methods

    private void ControlModeParamOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Changes to any other property of the parameter are ignored; only Value triggers a rebuild.
      if (Equals(e.PropertyName, nameof(IParameterModel.Value)))
      {
        Initialize();
        // Raised after Initialize, so listeners read the new FlowItems rather than the previous
        // one.
        RaisePropertyChanged(nameof(FlowItems));
      }
    }
    #endregion Private Methods

    /// <summary>
    /// Only code inside this class can assign it; consumers follow each replacement through the
    /// FlowItems change notification.
    /// </summary>
    public FlowCollection FlowItems { get; private set; }

    private readonly IConnectDevice _connectDevice;
    private readonly ICommandAutoFactory _commandAutoFactory;
    private readonly IApplySetupCoordinatorHelper _coordinatorHelper;
    private readonly IParameterModelFactory _parameterModelFactory;
  }
}
