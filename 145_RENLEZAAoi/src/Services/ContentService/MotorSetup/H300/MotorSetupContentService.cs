/*
 * Supplies the H300 motor setup page with two parameter sections, control configuration and
 * nameplate, each built from the coordinator's current models on every read. The class derives
 * from BindableBase directly. Its constructor subscribes to the coordinator so that a new set of
 * control configuration models is re-announced as a change to the matching content property.
 */
namespace RENLEZA.Aoi.Services.ContentService.MotorSetup.H300
{
	using System.ComponentModel;
	using RENLEZA.Aoi.Coordinators.Motor;
	using RENLEZA.Aoi.Factories;
	using RENLEZA.Aoi.Models.Content;
	using RENLEZA.Aoi.Properties;
	using RENLEZA.Aoi.ViewModels;

	/// <summary>
	/// Class MotorSetupContentService
	/// </summary>
	public sealed class MotorSetupContentService : BindableBase,
		IMotorSetupContentService
	{
		#region Fields

		private readonly IMotorSetupCoordinator _coordinator;
		private readonly IParameterContentModelFactory _parameterContentModelFactory;

		#endregion

		#region Setup

		/// <summary>
		/// Initializes a new instance of the <see cref="MotorSetupContentService" /> class.
		/// </summary>
		/// <param name="coordinator">The coordinator.</param>
		/// <param name="parameterContentModelFactory">The parameter content model factory.</param>
		public MotorSetupContentService(
			IMotorSetupCoordinator coordinator,
			IParameterContentModelFactory parameterContentModelFactory)
		{
			_coordinator = coordinator;
			_parameterContentModelFactory = parameterContentModelFactory;

			_coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
		}

		private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only the control configuration list is forwarded, so nameplate content reflects
			// coordinator changes only when it is read again. The name is matched as a string and
			// must stay in step with the coordinator property.
			if (Equals(e.PropertyName, "ControlConfigurationModels"))
			{
				RaisePropertyChanged("ControlConfigurationContent");
			}
		}

		#endregion

		#region Data Items

		/// <summary>
		/// Gets the control configuration content.
		/// </summary>
		/// <value>The control configuration content.</value>
		public IParameterContentModel ControlConfigurationContent
		{
			get
			{
				var parameterModels = _coordinator.ControlConfigurationModels;
				return _parameterContentModelFactory.Build(parameterModels,
					Resources.MotorSetupViewMotorControlConfigurationTitle,
					"",
					new ContextHelp.ContextHelpModel { ContextHelpId = "motor-configuration" });
			}
		}

		/// <summary>
		/// Gets the nameplate parameters content.
		/// </summary>
		public IParameterContentModel NameplateParametersContent
		{
			get
			{
				var parameterModels = _coordinator.NameplateModels;
				// The description is empty, and the title and help id come from a resource and a
				// fixed id.
				return _parameterContentModelFactory.Build(parameterModels, Resources.MotorPageView_Nameplate_Title, "",
					new ContextHelp.ContextHelpModel { ContextHelpId = "motor-nameplate" });
			}
		}

		#endregion
	}
}
