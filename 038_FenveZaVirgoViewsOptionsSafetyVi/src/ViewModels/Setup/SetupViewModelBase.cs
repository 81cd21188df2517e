/*
 * Base class for the safety setup pages. It holds the main view model and input/output manager set
 * by Initialise, along with the warning and information message lists, and it provides do-nothing
 * virtual hooks for validation and the pre- and post-download steps that pages override. The
 * constructor fills the imported selection manager, which SetHelpPanelSelection needs in order to
 * refresh before it raises SelectionChanged. The helpers look up a device group by name prefix and
 * reset the writeable parameters in a function's number block to their defaults.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Virgo.Views.Options.SafetyViews.InputsOutputs;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.State;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup
{
	public class SetupViewModelBase : ViewModelBase, ISelectionProvider
	{
		private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

		[Import(typeof(ISelectionManager))] 
		protected ISelectionManager SelectionManager;

		/// <summary>
		/// Set by Initialise and cleared by Dispose; derived pages read it between those two calls.
		/// </summary>
		internal SetupMainViewModel _mainViewModel;

		public ObservableCollection<string> WarningMessages { get; } = new ObservableCollection<string>();
		
		public ObservableCollection<string> InformationMessages { get; } = new ObservableCollection<string>();

		public SetupViewModelBase()
		{
			// Satisfies the Import on SelectionManager, so the field is set once construction
			// finishes.
			IoC.SatisfyImports(this);
		}

		public virtual IInnerSelectedItem InnerSelectedItem { get; }

		internal InputOutputManager InputOutputManager { get; private set; }

		internal virtual void RefreshHelp()
		{
			SetHelpPanelSelection(null);
		}

		internal virtual void Initialise(SetupMainViewModel mainViewModel)
		{
			_mainViewModel = mainViewModel;
			// Cached so derived pages can reach the manager without going through _mainViewModel.
			InputOutputManager = mainViewModel.InputOutputManager;
		}

		public virtual void Dispose()
		{
			// Cleared before base.Dispose, so overrides must detach anything reached through
			// _mainViewModel before calling this.
			_mainViewModel = null;

			base.Dispose();
		}

		internal virtual void PostInitialise()
		{
		}

		internal virtual State.ValidationCode Validate()
		{
			return State.ValidationCode.Success;
		}

		internal virtual bool PreDownloadTasks(ConfigurationAndCheckInfo info)
		{
			return true;
		}

		internal virtual bool PostDownloadTasks(ConfigurationAndCheckInfo info)
		{
			return true;
		}

		protected IGroup GetGroup(IDevice device, string name)
		{
			IGroup group = null;

			if (device != null)
			{
				foreach (IMenu menu in device.Menus)
				{
					foreach (IGroup element in menu.Groups)
					{
						// Returns the first group, in menu order, whose name begins with name;
						// null when device is null or nothing matches.
						if (element.Name.StartsWith(name))
						{
							group = element;
							break;
						}
					}
					if (group != null)
					{
						break;
					}
				}
			}

			return group;
		}

		protected void DefaultParameters(string menuName, int function)
		{
			// Each function owns a block of 100 numbers, e.g. function 3 gives 300 to 399.
			int low = (function * 100);		// Low end of parameter range for this function.
			int high = low + 99;			// High end of parameter range for this function.

			// Iterate through all parameters for the function.
			IMenu menu = _mainViewModel.ViewDevice.Menu(menuName);
			if (menu != null)
			{
				foreach (FenveZa.Parameters.IParameter parameter in menu.Parameters)
				{
					if (parameter != null && parameter.Number >= low && parameter.Number <= high)
					{
						// Only writeable parameters that have a default are reset, and only when
						// the current value differs from it.
						if (!parameter.NoDefault && parameter.Writeable)
						{
							ISafetyParameter activeParam = _mainViewModel.ParameterFactory.GenerateSafetyParameter(parameter.Name, "DefaultParameters", true);
							if (activeParam != null)
							{
								if (activeParam.Value != activeParam.Default)
								{
									Logger.Info("Defaulting UNUSED_FUNCTION parameter " + parameter.Name);
									activeParam.Value = activeParam.Default;
								}
							}
						}
					}
				}
			}
			else
			{
				Logger.Error("Missing menu " + menuName);
			}
		}

		protected void RaiseInnerSelectedItemChanged()
		{
			RaisePropertyChanged(() => InnerSelectedItem);
		}

		public event SelectionChangedHandler SelectionChanged;
		public event SelectionChangingHandler SelectionChanging;

		/// <summary>
		/// Clear the currently selected item or text
		/// </summary>
		public void Clear()
		{
		}

		/// <summary>
		/// Current selected object.
		/// </summary>
		public object CurrentSelection { get; set; }

		/// <summary>
		/// Multiple objects selected (usually to clear errors in one go) 
		/// </summary>
		public object[] CurrentSelections
		{
			get
			{
				return null;
			}
			set
			{
				// Intentionally empty
			}
		}

		/// <summary>
		/// Number of currenct selections.
		/// 0 = none
		/// 1 = single
		/// 2+ = multiple
		/// </summary>
		public int SelectionCount
		{
			get { return 0; }
		}

		protected void SetHelpPanelSelection(object selection)
		{
			// Refresh runs before CurrentSelection changes, and SelectionChanged subscribers then
			// read the new selection.
			SelectionManager.Refresh(this);
			CurrentSelection = selection;
			if (SelectionChanged != null) SelectionChanged(this, new SelectionChangedArgs(this));
		}
	}
}
