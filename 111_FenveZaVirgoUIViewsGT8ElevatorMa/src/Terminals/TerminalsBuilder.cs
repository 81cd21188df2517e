/*
 * Builds the list of selectable IO terminals for a drive view. Build first searches the device for
 * parameters in groups matching Terminal* and keeps the pointer parameters, then makes one
 * Terminal for each name in PointerParameterNames that matches one of them. Each Terminal wraps a
 * cached parameter from the factory and takes its caption from the parameter's Terminal group.
 * PointerParameterNames and TargetParameterValue must be set before Build. Failures are logged
 * rather than thrown, so Terminals can end up empty or partial.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using FenveZa.Common.Utils.General;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.Parameters;
using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.Terminals
{
    /// <summary>
    /// Builds IO terminals
    /// </summary>
    internal class TerminalsBuilder
    {

        /// <summary>
        /// Its ViewDevice is the source of the parameter search.
        /// </summary>
        private readonly DriveViewModelBase _mainViewModel;
        private readonly ParameterFactory _parameterFactory;

        /// <summary>
        /// Stays null until the first successful search and then acts as a cache for every later
        /// Build.
        /// </summary>
        private IParameter[] _terminalPointerParameters;
        /// <summary>
        /// Starts empty so that Terminals can be read safely before Build runs.
        /// </summary>
        private List<Terminal> _terminals = new List<Terminal>();

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        //---------------------------------------------------------------------
        public TerminalsBuilder(DriveViewModelBase mainViewModel, ParameterFactory parameterFactory)
        {
            // ViewDevice is checked here because the pointer parameter search relies on it.
            Requires.NotNull(mainViewModel, "mainViewModel");
            Requires.NotNull(mainViewModel.ViewDevice, "mainViewModel.ViewDevice");
            Requires.NotNull(parameterFactory, "parameterFactory");
            
            _mainViewModel = mainViewModel;
            _parameterFactory = parameterFactory;
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// Get all terminals
        /// </summary>
        public IEnumerable<Terminal> Terminals
        {
            // Captions come from each terminal's group, so the list is shown in caption order, not
            // in the order of PointerParameterNames; the list is empty until Build has run.
            get { return _terminals.OrderBy(t => t.Caption); }
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// Get/set the names of the parameters that act as pointers
        /// </summary>
        public string[] PointerParameterNames { get; set; }


        //---------------------------------------------------------------------
        /// <summary>
        /// Value of pointer parameter for each terminal parameter
        /// </summary>
        internal PValue TargetParameterValue { get; set; }

        //---------------------------------------------------------------------
        /// <summary>
        /// Build pointer parameters and terminals
        /// </summary>
        public void Build()
        {
            Logger.Info("Building terminals for parameter names");

            // A null PointerParameterNames throws here, outside the try block, so it must be
            // assigned before Build is called.
            if (!PointerParameterNames.Any())
            {
                Logger.Warn("Cannot build terminals because no parameter names are specified");
                // An early return leaves any terminals from an earlier build in place.
                return;
            }

            try
            {
                // This order matters, because BuildTerminals looks each name up in the pointer
                // parameters found here.
                BuildTerminalPointerParameters();
                BuildTerminals();
            }
            catch (Exception ex)
            {
                // The exception is swallowed, so Terminals then holds whatever terminals were
                // added before the failure.
                Logger.Error(ex, "Failed to build terminals");
            }

            Logger.Info("Created {0} terminals", _terminals.Count);
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// Get all terminal pointer parameters
        /// </summary>
        private void BuildTerminalPointerParameters()
        {
            // The search is done only once per builder, even when it found nothing, because an
            // empty array is not null.
            if (_terminalPointerParameters != null)
            {
                return;
            }

            var allParameters = _mainViewModel.ViewDevice.ParameterSearch("Group==Terminal*").ToArray();
            _terminalPointerParameters = allParameters.Where(p => p.IsParameterPointer).ToArray();
            if (!_terminalPointerParameters.Any())
            {
                Logger.Warn("Found no pointer parameters relating to terminals");
                // The empty array is kept, so BuildTerminals then logs a warning for each
                // requested name.
                return;
            } //end if

            Logger.Debug("Found {0} terminal pointer parameters", _terminalPointerParameters.Count());
            
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// Build terminal for each parameter
        /// </summary>
        private void BuildTerminals()
        {
            // The old list is replaced on each build, so terminals are never carried over from a
            // previous call.
            _terminals = new List<Terminal>();

            // build terminal for each pointer parameter
            foreach (var parameterName in PointerParameterNames)
            {
                Logger.Debug("Creating terminal for pointer parameter {0}", parameterName);

                // find terminal pointer parameter
                IParameter pointerParameterOrNull = _terminalPointerParameters.FirstOrDefault(tp => tp.Name.Equals(parameterName));
                // Names must match exactly, since string.Equals is ordinal and case-sensitive; a
                // name listed twice produces two terminals.
                if (pointerParameterOrNull != null)
                {
                    // The Terminal reads and writes through this cached parameter, not through the
                    // IParameter found by the search.
                    var  cachedPointerParameter = _parameterFactory.CreateParameter(parameterName);
                    // The caption comes from the first group whose name starts with "Terminal",
                    // and every terminal shares the same TargetParameterValue.
                    var terminal = new Terminal(pointerParameterOrNull.Groups.FirstOrDefault(g=>g.Name.StartsWith("Terminal")), cachedPointerParameter, TargetParameterValue);
                    
                    _terminals.Add(terminal);

                    Logger.Debug("Added terminal '{0}' for parameter '{1}' ({2})",
                        terminal.Caption, parameterName, cachedPointerParameter.Identifier);
                }
                else
                {
                    // A name that is missing is skipped, so the terminal list can be shorter than
                    // PointerParameterNames.
                    Logger.Warn("Failed to create terminal pointer parameter '{0}' was not found", parameterName);                            
                }
            } //end foreach
        }

    }
}
