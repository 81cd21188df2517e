/*
 * Base class for the safety setup diagram view models. The constructor satisfies MEF imports, so
 * the selection manager exists before anything else runs. Initialise must be called before a
 * subclass refreshes: it stores the main view model and its InputOutputManager, which derived
 * classes read on every refresh, and then refreshes the selection manager. It also supplies two
 * helpers, a group lookup by name prefix and a fixed seven-entry terminal-pair table, and acts as
 * a help-panel selection provider that keeps a single current selection.
 */
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Virgo.Views.Options.SafetyViews.InputsOutputs;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using NLog;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Diagrams
{
    public class DiagramViewModelBase : ViewModelBase, ISelectionProvider, IInnerSelectedItem
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Filled by IoC.SatisfyImports in the constructor, so it is null only while that call is
        /// still running.
        /// </summary>
        [Import(typeof(ISelectionManager))]
        protected ISelectionManager SelectionManager;

        /// <summary>
        /// Set by Initialise and cleared by Dispose; derived refresh handlers read it, so they
        /// depend on Initialise having run first.
        /// </summary>
        internal SetupMainViewModel _mainViewModel;

        public ObservableCollection<string> WarningMessages { get; } = new ObservableCollection<string>();
        public ObservableCollection<string> InformationMessages { get; } = new ObservableCollection<string>();

        public DiagramViewModelBase()
        {
            IoC.SatisfyImports(this);
        }

        public string WarningToolTip
        {
            get
            {
                return null;
            }
        }

        public string InfoToolTip
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Derived overrides call this first, because they subscribe to InputOutputManager events
        /// and that property is set here.
        /// </summary>
        internal virtual void Initialise(SetupMainViewModel mainViewModel)
        {
            _mainViewModel = mainViewModel;
            InputOutputManager = mainViewModel.InputOutputManager;
            SelectionManager.Refresh(this);
        }

        /// <summary>
        /// Only the main view model reference is cleared; InputOutputManager stays set, which lets
        /// derived Dispose methods unsubscribe after calling base.
        /// </summary>
        public override void Dispose()
        {
            _mainViewModel = null;
            base.Dispose();
        }

        internal InputOutputManager InputOutputManager { get; private set; }

        /// <summary>
        /// Scans menus in order and returns the first group whose Name starts with name; the inner
        /// break ends the group loop and the null check ends the menu loop. A null device or no
        /// match returns null. For example, name "In" matches a group named "Inputs" before one
        /// named "InputB" only if "Inputs" comes first. string.StartsWith(string) compares using
        /// the current culture.
        /// </summary>
        protected IGroup GetGroup(IDevice device, string name)
        {
            IGroup group = null;
            if (device != null)
            {
                foreach (IMenu menu in device.Menus)
                {
                    foreach (IGroup g in menu.Groups)
                    {
                        if (g.Name.StartsWith(name))
                        {
                            group = g;
                            break;
                        }
                    }
                    if (group != null)
                        break;
                }
            }
            return group;
        }

        /// <summary>
        /// Builds new TerminalPair objects on every call, so each view model mutates its own set.
        /// Derived classes address them by position (0 to 6): hardware outputs go to indices 0 and
        /// 6, and hardware inputs go to 1, 2, 4 and 5.
        /// </summary>
        protected TerminalPair[] CreateTerminalPairs()
        {
            var items = new List<TerminalPair>()
            {
                new TerminalPair(Strings.SR.HardwareTerminal_08, 8, 1, Strings.SR.HardwareTerminal_01, true),
                new TerminalPair(Strings.SR.HardwareTerminal_09, 9, 2, Strings.SR.HardwareTerminal_02),
                new TerminalPair(Strings.SR.HardwareTerminal_10, 10, 3, Strings.SR.HardwareTerminal_03),
                new TerminalPair(Strings.SR.HardwareTerminal_11, 11, 4, Strings.SR.HardwareTerminal_04),
                new TerminalPair(Strings.SR.HardwareTerminal_12, 12, 5, Strings.SR.HardwareTerminal_05),
                new TerminalPair(Strings.SR.HardwareTerminal_13, 13, 6, Strings.SR.HardwareTerminal_06),
                new TerminalPair(Strings.SR.HardwareTerminal_14, 14, 7, Strings.SR.HardwareTerminal_07, true),
            };

            return items.ToArray();
        }

        #region Help Panel Selection

        /// <summary>
        /// Does nothing; CurrentSelection keeps its value.
        /// </summary>
        public void Clear()
        {
        }

        public object CurrentSelection { get; set; }

        /// <summary>
        /// Multi-selection is not held: the getter returns null, the setter discards its value, and
        /// SelectionCount stays 0 whatever CurrentSelection is.
        /// </summary>
        public object[] CurrentSelections
        {
            get { return null; }
            set { }
        }

        public int SelectionCount
        {
            get { return 0; }
        }

        public event SelectionChangingHandler SelectionChanging;

        public event SelectionChangedHandler SelectionChanged;


        /// <summary>
        /// The selection manager is refreshed with this provider, then the new selection is stored
        /// before SelectionChanged fires, so handlers read the new value; the null check skips
        /// raising when nobody subscribes.
        /// </summary>
        protected void SetHelpPanelSelection(object selection)
        {
            SelectionManager.Refresh(this);

            CurrentSelection = selection;

            if (SelectionChanged != null)
            {
                SelectionChanged(this, new SelectionChangedArgs(this));
            }
        }
        #endregion
    }
}
