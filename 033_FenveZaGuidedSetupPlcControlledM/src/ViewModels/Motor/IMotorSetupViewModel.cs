/*
 * Generic contract for picking a motor of type T. It holds the full MotorSource, an observable
 * Motors collection, a selected item, filter text and a clear-filter command, and gives the
 * editing parameter view for a motor.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using FenveZa.GuidedSetup.Shared.Services.ContextHelpService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.PlcControlledMotion.ViewModels.Motor
{
    /// <summary>
    /// T has no constraint, so the interface places no requirements on motor items.
    /// </summary>
    public interface IMotorSetupViewModel<T>
    {
        IContextHelpService ContextHelpService { get; }

        ICommand CommandClearFilter { get; set; }

        IParameterContentViewModel EditingMotor { get; set; }

        string FilterText { get; set; }

        ObservableCollection<T> Motors { get; }

        IEnumerable<T> MotorSource { get; }

        T SelectedMotor { get; set; }

        void FilterMotors(string text);

        IParameterContentViewModel GetEditingMotorConnectParametersViewModel(T viewModel);

        void SetMotors(IEnumerable<T> models);
    }
}
