/*
 * View model behind one opened block diagram view, created fresh for each view because of the
 * NonShared policy. Initialise takes the device from the view info, builds one filter item per
 * device menu, then selects the menu given by the open arguments and locks the filter choice.
 * Selecting a filter runs SelectedFilter, FilterItemSelected, ApplyFilter and the CurrentMenu
 * setter in that order. CurrentMenu is two-way bound to the view. _ignoreFilterChangeEvent is
 * shared by these steps and stops them from re-entering each other. A parameter picked in the view
 * arrives through SelectedParameter and is published through SelectionChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.ActivityShell.UI.Ribbon;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.Common.BlockDiagrams.Ribbon;
using FenveZa.Virgo.UI.Views.Common.BlockDiagrams.Views;
using FenveZa.Virgo.UI.Views.Common.BlockDiagrams.VisualStructures;
using NLog;

namespace FenveZa.Virgo.UI.Views.Common.BlockDiagrams.ViewModels
{
	[ExportDriveView("Virgo.UI.Views.Common.BlockDiagrams")]
	[PartCreationPolicy(CreationPolicy.NonShared)] // we need to change the parameter in our instance, hence no shared instance. 
	public class MainViewModel : DriveViewModelBase, IRibbonContextTabProvider, ISelectionProvider
	{
		#region Private Fields
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		[Import]
		private Ribbon.ContextTabManager _contextTabManager;

		private IParameter _selectedParameter = null;
		/// <summary>
		/// Starts at 0, so a first assignment of 0 to CurrentMenu is treated as no change and
		/// applies no filter.
		/// </summary>
		private int _currentMenu;
		/// <summary>
		/// Set around programmatic filter changes so that FilterItemSelected and FilterChanged
		/// return at once instead of triggering each other.
		/// </summary>
		private bool _ignoreFilterChangeEvent;
		private object _selectedFilter = null;
		private bool _canFilterChange = false;
		#endregion

		#region Public Properties
		public ObservableCollection<FenveZa.ActivityShell.UI.VisualStructure.VisualStructure> FilterItems { get; private set; }

		public object SelectedFilter
		{
			get
			{
				return _selectedFilter;
			}
			set
			{
				_selectedFilter = value;
				// The selection path runs before the notification; when it arrives from
				// ApplyFilter the guard flag makes it a no-op.
				FilterItemSelected(value);
				RaisePropertyChanged(() => SelectedFilter);
			}
		}

		public bool CanFilterChange
		{
			get
			{
				return _canFilterChange;
			}
			set
			{
				_canFilterChange = value;
				RaisePropertyChanged(() => CanFilterChange);
			}
		}

		/// <summary>
		/// The setter does not raise its own change notification; ApplyFilter raises it after
		/// assigning.
		/// </summary>
		public int CurrentMenu
		{
			get
			{
				return _currentMenu;
			}

			set
			{
				if (_currentMenu != value)
				{
					_currentMenu = value;

					// Negative values such as -1 are stored but leave the filters untouched. For
					// example, changing 2 to 5 replaces CurrentFilters with a single filter for
					// menu 5 with parameter -1.
					if (value >= 0)
					{
						// Set the filters to show just this menu - mimic the menu filter
						// eveything else will be done by existing code.
						CurrentFilters.Clear();
						CurrentFilters.Add(new SimpleParameterFilter(value, -1));
						FilterChanged();
						RaisePropertyChanged(() => Title);
					}					
				}
			}
		}

		public IDevice Device
		{
			get { return ViewDevice; }
		}

		public IParameter SelectedParameter
		{
			get
			{
				return _selectedParameter;
			}
			set
			{
				_selectedParameter = value;
				SetSelection(value);
			}
		}
		#endregion

		#region Public Methods

		public override void Initialise()
		{
			CurrentFilters = new List<IParameterFilter>();
			CanFilterChange = true;
			
			// Set the device by using the device from the view info
			if (ViewInfo is IViewInfo2 vi2 && vi2.Device != null)
			{
				AssociatedObject = vi2.Device;
				ViewDevice = vi2.Device;
			}

			base.Initialise();

			FilterItems = new ObservableCollection<FenveZa.ActivityShell.UI.VisualStructure.VisualStructure>();
			// SetupFilters already selects the first menu, which the argument-based selection
			// below then replaces.
			SetupFilters();

			IMenu menuArgument = GetArgument<IMenu>(BlockDiagramHelper.MenuFilterArgument);
			if (menuArgument != null)
			{
				// A new structure is created rather than one of FilterItems being picked; the
				// filter choice is locked in both branches.
				SelectedFilter = new MenuFilterVisualStructure(menuArgument);
				CanFilterChange = false;
			}
			else
			{
				int menuNoArgument = GetArgument<int>(BlockDiagramHelper.MenuNumberFilterArgument);
				SelectedFilter = new MenuFilterVisualStructure(ViewDevice.Menu(menuNoArgument));
				CanFilterChange = false;
			}

			// Needed because the selection path above runs with the guard flag set, so
			// FilterChanged returns before updating the title.
			UpdateTitle();
		}

		public override void OnViewActivated()
		{
			// Republishes the selection when the view becomes active: the last picked parameter,
			// or the device when none is picked.
			SetSelection(_selectedParameter ?? AssociatedObject);
		}

		/// <summary>
		/// Matches only the same associated object and the same menu. A number argument defaults to
		/// -1 when absent, which leaves argumentMenu null and gives false. Because == on interfaces
		/// compares references, the result is true only when Device.Menu returns the same menu
		/// object.
		/// </summary>
		public override bool IsOpenFor(object associated, IDictionary<string, object> arguments)
		{
			if (AssociatedObject != associated)
			{
				return false;
			}

			IMenu currentMenu = Device.Menu(_currentMenu);
			IMenu argumentMenu = GetArgument<IMenu>(BlockDiagramHelper.MenuFilterArgument, arguments);

			if (argumentMenu is null)
			{
				int argumentMenuNumber = GetArgument<int>(BlockDiagramHelper.MenuNumberFilterArgument, arguments, -1);
				if (argumentMenuNumber != -1)
				{
					argumentMenu = Device.Menu(argumentMenuNumber);
				}
			}

			return argumentMenu != null && currentMenu == argumentMenu;
		}

		/// <summary>
		/// Reapplies the menu from the open arguments after the base mode change, and refreshes the
		/// title for the same reason as in Initialise.
		/// </summary>
		public override void OnModeChange(IEnum newMode)
		{
			base.OnModeChange(newMode);

			IMenu menuArgument = GetArgument<IMenu>(BlockDiagramHelper.MenuFilterArgument);
			if (menuArgument != null)
			{
				SelectedFilter = new MenuFilterVisualStructure(menuArgument);
			}
			else
			{
				int menuNoArgument = GetArgument<int>(BlockDiagramHelper.MenuNumberFilterArgument);
				SelectedFilter = new MenuFilterVisualStructure(ViewDevice.Menu(menuNoArgument));
			}

			UpdateTitle();
		}
		#endregion

		#region Filter handling

		/// <summary>
		/// The container for all filters that have been applied to this instance.
		/// </summary>
		protected List<IParameterFilter> CurrentFilters { get; set; }

		/// <summary>
		/// Returns true if the given filter can be applied. At least one of the properties 
		/// on the filter needs to be some identifier.
		/// </summary>
		/// <param name="filter">The filter to be applied.</param>
		/// <returns>True if and only if this filter can be applied.</returns>
		protected bool CanFilterBeApplied(IParameterFilter filter)
		{
			// For example, (3, -1) and (-1, -1) pass, while (3, 7) and (-2, -1) do not.
			return (filter.MenuNumber >= -1 && filter.ParameterNumber == -1);
		}

		internal Ribbon.ContextTabManager ContextTabManager => _contextTabManager;

		protected void FilterItemSelected(object selectedItem)
		{
			if (_ignoreFilterChangeEvent)
			{
				return;
			}

			if (selectedItem is MenuFilterVisualStructure vs)
			{
				if (vs.DataObject is SimpleParameterFilter filter)
				{
					if (CanFilterBeApplied (filter))
					{
						// The flag stays set through ApplyFilter, so the FilterChanged calls
						// inside it do nothing.
						_ignoreFilterChangeEvent = true;
						ApplyFilter(filter);
						_ignoreFilterChangeEvent = false;
					}
				}
			}
		}

		protected void SetupFilters()
		{
			FilterItems.Clear();

			foreach (IMenu menu in (AssociatedObject as IDevice).Menus)
			{
				var item = new MenuFilterVisualStructure(menu);
				FilterItems.Add(item);
			}

			// An empty menu list yields null, and FilterItemSelected ignores null.
			SelectedFilter = FilterItems.FirstOrDefault();
		}

		/// <summary>
		/// The filter FilterItems have been changed by the manager.
		/// Check all the FilterItems and ensure that the appropriate toggle items are toggled.
		/// </summary>
		private void FilterChanged()
		{
			// Reached with the flag clear only from an external ApplyFilter or ApplyFilters call,
			// or from a CurrentMenu change made outside the selection path.
			if (_ignoreFilterChangeEvent)
			{
				return;
			}

			int count = 0;
			FenveZa.ActivityShell.UI.VisualStructure.VisualStructure first = null;
			List<FenveZa.ActivityShell.UI.VisualStructure.VisualStructure> matches = new List<FenveZa.ActivityShell.UI.VisualStructure.VisualStructure>();

			foreach (IParameterFilter filter in CurrentFilters)
			{
				foreach (FenveZa.ActivityShell.UI.VisualStructure.VisualStructure filterViewInfo in FilterItems)
				{
					// Picks the first filter item, in CurrentFilters order, whose data object
					// equals a current filter. It is then set as SelectedFilter with the flag
					// raised, so the filter is not applied a second time.
					if (filterViewInfo.DataObject.Equals(filter))
					{
						matches.Add(filterViewInfo);
						count++;

						if (first is null)
						{
							first = filterViewInfo;
						}
					}
				}
			}

			if (count > 0)
			{
				_ignoreFilterChangeEvent = true;
				SelectedFilter = first;
				_ignoreFilterChangeEvent = false;
			}

			UpdateTitle();
		}

		public void ApplyFilter(IParameterFilter filter)
		{
			Logger.Debug("ApplyFilter Start");
			// Any menu number of -1 or more replaces the filters with just this one; smaller
			// numbers clear all filters.
			if (filter.MenuNumber >= -1)
			{
				CurrentFilters.Clear();
				CurrentFilters.Add(filter);
				CurrentMenu = filter.MenuNumber;
				// Raised explicitly because the CurrentMenu setter never raises it, and the view's
				// two-way binding needs it.
				RaisePropertyChanged("CurrentMenu");
			}
			else
			{
				CurrentFilters.Clear();
			}
			FilterChanged();
			Logger.Debug("ApplyFilter Finished");
		}

		/// <summary>
		/// Keeps numbered whole-menu filters and any filter whose text is not the empty string,
		/// including a null text. CurrentMenu is not changed here.
		/// </summary>
		public void ApplyFilters(IEnumerable<IParameterFilter> filters)
		{
			Logger.Debug("ApplyFilters");
			CurrentFilters.Clear();

			foreach (IParameterFilter filter in filters)
			{
				// cope with numbered menus
				if (filter.MenuNumber >= 0 && filter.ParameterNumber == -1)
				{
					CurrentFilters.Add(filter);
				}
				else if (filter.FilterText != "")
				{
					CurrentFilters.Add(filter);
				}
				// otherwise do not include as it will clear any real filters applied.
			}

			FilterChanged();
		}
        #endregion

        #region Implementation of IRibbonContextTabProvider
        public IRibbonContextTabCollection ContextTab => ContextTabManager.ContextTab;
        #endregion

        #region Implementation of ISelectionProvider
        public event EventHandler ContentChanged;

        public void Clear()
        {
        }

        public object CurrentSelection { get; set; }

        public object[] CurrentSelections
        {
            get { return null; }
            set { }
        }

        public int SelectionCount
        {
            get
            {
                // Counts only the picked parameter, so it is 0 even when OnViewActivated has
                // published the device as the current selection.
                return (_selectedParameter != null) ? 1 : 0;
            }
        }

        public event SelectionChangingHandler SelectionChanging;
        public event SelectionChangedHandler SelectionChanged;

        /// <summary>
        /// Updates CurrentSelection before raising SelectionChanged, so handlers read the new
        /// value.
        /// </summary>
        private void SetSelection(object selection)
        {
            CurrentSelection = selection;
            SelectionChanged?.Invoke(this, new SelectionChangedArgs(this));
        }
        #endregion

        #region Private Methods
        private void UpdateTitle()
        {
            // Falls back to the view info title when no filter is selected.
            Title = (SelectedFilter as VisualStructure)?.Text ?? ViewInfo.Text;
        }
        #endregion
    }
}
