using System.Linq;
using System.Collections.Generic;
using FenveZa.Common.Utils;
using FenveZa.Common.Utils.General;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.Parameters;
using FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.Terminals;
using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.ViewModels
{
    /// <summary>
    /// View model for a terminal selection.
    /// </summary>
    public class TerminalSelectionViewModel : Common.Utils.MVVM.ViewModels.ViewModelBase
    {
        /// <summary>
        /// Holds one pointer-to-target choice: each terminal stands for a pointer parameter that
        /// may hold the target's address.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly string[] _pointerParameterNames;
        private readonly string _targetParameterName;
        private ITerminal _selectedTerminal;

        static TerminalSelectionViewModel()
        {
            NullTerminal = new NullTerminal();
        }

        /// <summary>
        /// Creates a new terminal selection view model. The user can select one destination from a list of pointer parameters.
        /// Selecting a pointer parameters will set the destination to the target parameter.
        /// </summary>
        /// <param name="pointerParameterNames">Several pointer parameter whose values can be changed.</param>
        /// <param name="targetParameterName">The parameter that will recognise the selected destination.</param>
        internal TerminalSelectionViewModel( string[] pointerParameterNames, string targetParameterName )
        {
            // Both checks throw on null or empty, so Initialise can rely on at least one pointer
            // name and a target name.
            Requires.NotNullOrEmpty( pointerParameterNames, nameof( pointerParameterNames ) );
            Requires.NotNullOrEmpty( targetParameterName, nameof( targetParameterName ) );

            _pointerParameterNames = pointerParameterNames;
            _targetParameterName = targetParameterName;
        }

        /// <summary>
        /// Gets a special terminal to represent None (e.g. no terminal was selected).
        /// </summary>
        public static NullTerminal NullTerminal { get; private set; }

        /// <summary>
        /// A list of terminals that the user can select from.
        /// </summary>
        public IEnumerable<ITerminal> Terminals { get; private set; }

        /// <summary>
        /// The currently selected terminal.
        /// </summary>
        public ITerminal SelectedTerminal
        {
            // Only one terminal is ever flagged selected; the old one is cleared before the new
            // one is marked.
            get { return _selectedTerminal; }
            set
            {
                // Setting the same terminal again does nothing, so no trace line or change notice
                // is raised.
                if ( _selectedTerminal != value )
                {
                    if ( _selectedTerminal != null )
                    {
                        _selectedTerminal.IsSelected = false;
                    }

                    Logger.Trace( "Changing selected terminal from '{0}' to '{1}'", _selectedTerminal, value );
                    _selectedTerminal = value;

                    if ( _selectedTerminal != null )
                    {
                        _selectedTerminal.IsSelected = true;
                    }

                    RaisePropertyChanged( () => SelectedTerminal );
                }
            }
        }

        /// <summary>
        /// Must run before the view reads Terminals; until then Terminals and SelectedTerminal stay
        /// null.
        /// </summary>
        internal void Initialise( ParameterFactory parameterFactory, TerminalsBuilder terminalsBuilder )
        {
            // set the terminals builder config
            terminalsBuilder.PointerParameterNames = _pointerParameterNames;

            var targetParameter = parameterFactory.CreateParameter( _targetParameterName );
            // The target is passed as a menu.number value, the form a pointer parameter holds when
            // it points at it.
            terminalsBuilder.TargetParameterValue = ParameterNumber.CreatePValue( targetParameter.MenuNumber, targetParameter.Number );

            // build the terminal groups
            terminalsBuilder.Build();
            // The builder is shared across view models, so its config must be set just before
            // Build and the result read straight after.
            Terminals = terminalsBuilder.Terminals;

            // the initial terminal is the one which is currently selected
            ITerminal initialTerminal = Terminals.FirstOrDefault( t => t.IsSelected );
            // With no pointer already at the target, the shared NullTerminal is chosen so the
            // selection is never null.
            SelectedTerminal = initialTerminal ?? NullTerminal;
        }
    }
}
