/*
 * Generic motor selection contract: a full MotorSource and a displayed Motors collection, filter
 * text with filter and clear-filter members, and a selected motor. An editing parameter group can
 * be obtained for any given motor.
 */
namespace RENLEZA.Aoi.ViewModels.Motor
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Windows.Input;
	using RENLEZA.Aoi.Services.ContextHelpService;
	using ViewModels.Content;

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
