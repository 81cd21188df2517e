/*
 * Finds a device's visible terminal-related parameters, groups them by their first group whose
 * name starts with "Terminal", and turns each group into a Terminal. Build must run before
 * Terminals is read. It first fills _terminalParameters from a device parameter search, then walks
 * the groupings. For each grouping it checks the caption, picks a pointer parameter, wraps the
 * other parameters as cached tool parameters and takes a first terminal number from the caption.
 * Groups without a caption or a pointer parameter give no terminal, and an exception ends the
 * build, keeping the terminals already added.
 */
namespace FenveZa.Virgo.UI.Views.GT8.InputOutput.Terminals
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text.RegularExpressions;

    using FenveZa.Common.Devices;
    using FenveZa.Common.Utils.General;
    using FenveZa.Parameters;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Main.ViewModels;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
    using FenveZa.Virgo.UI.Views.GT8.InputOutput.Parameters;

    using NLog;

    /// <summary>Defines the <see cref="TerminalsBuilder" /> tool.</summary>
    internal class TerminalsBuilder
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly MainViewModel _mainViewModel;

        private readonly ParameterFactory _parameterFactory;

        private readonly FavoritesFactory _favoritesFactory;

        /// <summary>
        /// Filled only by Build; it stays empty if Build is never called or fails before the first
        /// terminal is created.
        /// </summary>
        private readonly List<Terminal> _terminals;

        /// <summary>
        /// Null until BuildTerminalParameters runs, so grouping depends on Build calling that
        /// method first.
        /// </summary>
        private IParameter[] _terminalParameters;

        public TerminalsBuilder(MainViewModel mainViewModel)
        {
            // The view model and its ViewDevice are checked up front because the parameter search
            // later reads ViewDevice and both factories are built from the view model.
            Requires.NotNull(mainViewModel, "mainViewModel");
            Requires.NotNull(mainViewModel.ViewDevice, "mainViewModel.ViewDevice");

            _mainViewModel = mainViewModel;
            _parameterFactory = new ParameterFactory(mainViewModel);
            _favoritesFactory = new FavoritesFactory(mainViewModel);
            _terminals = new List<Terminal>();
        }

        public IEnumerable<Terminal> Terminals
        {
            get
            {
                // Sorted lazily on every enumeration, so callers see SortSequence order rather
                // than the order in which groupings were turned into terminals.
                return _terminals.OrderBy(t => t.SortSequence);
            }
        }

        internal void Build()
        {
            Logger.Info("Building terminals");

            // Exceptions are logged and swallowed so a failed build leaves a partial or empty list
            // instead of propagating; the count below reports whatever was added before the
            // failure.
            try
            {
                BuildTerminalParameters();
                BuildTerminals();
            }
            catch (Exception exception)
            {
                Logger.Error(exception, "Failed to build terminals");
            }

            Logger.Info("Created {0} terminals", _terminals.Count);
        }

        private void BuildTerminalParameters()
        {
            // Get all terminal parameters which are in a group beginning with "Terminal"
            _terminalParameters = _mainViewModel.ViewDevice.ParameterSearch("Group==Terminal*").Where(p => p.Visible).ToArray();

            // An empty result is only logged; the array is still set, so BuildTerminals then loops
            // over no groupings and creates nothing.
            if (!_terminalParameters.Any())
            {
                Logger.Warn("Found no parameters relating to terminals");
                return;
            }

            Logger.Debug("Found {0} terminal parameters", _terminalParameters.Count());
        }

        private void BuildTerminals()
        {
            // The group actually defines the terminal
            foreach (var grouping in GetTerminalParameterGroupings())
            {
                Terminal terminal = CreateTerminal(grouping);

                if (terminal != null)
                {
                    _terminals.Add(terminal);
                    Logger.Debug("Terminal '{0}': added terminal", terminal.Caption);
                }
            }
        }

        private IEnumerable<IGrouping<IGroup, IParameter>> GetTerminalParameterGroupings()
        {
            // Each parameter is keyed by its first group whose name starts with "Terminal", and
            // parameters with the same key group end up in one terminal.
            var grouping = _terminalParameters.GroupBy(
                t => t.Groups.FirstOrDefault(g => g.Name.StartsWith("Terminal"))).ToArray();

            Logger.Debug("Found {0} groups of terminal parameters", grouping.Count());

            return grouping;
        }

        /// <summary>
        /// Returns null rather than throwing when the group has no caption or no pointer parameter,
        /// and BuildTerminals skips null results.
        /// </summary>
        private Terminal CreateTerminal(IGrouping<IGroup, IParameter> parameterGrouping)
        {
            IGroup terminalGroup = parameterGrouping.Key;

            if (!ValidateTerminalCaption(terminalGroup, parameterGrouping))
            {
                return null;
            }

            PointerParameter pointerParameter = GetPointerParameter(parameterGrouping, terminalGroup);

            if (pointerParameter == null)
            {
                return null;
            }

            IEnumerable<ICachedToolParameter> propertyParameters = GetPropertyParameters(parameterGrouping, terminalGroup);

            int firstTerminalNumber = GetFirstTerminalNumber(terminalGroup);

            return new Terminal(terminalGroup, _mainViewModel.ViewDevice, pointerParameter, propertyParameters, firstTerminalNumber);
        }

        /// <summary>
        /// Uses the first run of digits in the part of the caption before the first '/'. For "DI
        /// 3/DI 4" the segments are "DI 3" and "DI 4", the regex matches "3" and the result is 3.
        /// Each failure path logs a warning and returns 0.
        /// </summary>
        private static int GetFirstTerminalNumber(IGroup terminalGroup)
        {
            Logger.Debug("Finding first terminal number from terminal group caption '{0}'", terminalGroup.Caption);

            if (string.IsNullOrEmpty(terminalGroup.Caption))
            {
                Logger.Warn("Terminal group caption is empty");
                return 0;
            }

            string[] groupCaptionSegments = terminalGroup.Caption.Split(new[] { '/' });

            if (!groupCaptionSegments.Any())
            {
                Logger.Warn("Failed to split terminal group caption into segments");
                return 0;
            }

            Logger.Trace("Found {0} terminal captions", groupCaptionSegments.Length);

            string firstCaption = groupCaptionSegments[0];

            if (string.IsNullOrEmpty(firstCaption))
            {
                Logger.Warn("First terminal caption is empty", firstCaption);
                return 0;
            }

            Logger.Trace("First terminal caption is '{0}'", firstCaption);
            // Only the first digit run counts, so "X12Y7" yields "12".
            Match match = Regex.Match(firstCaption, @"[0-9]+");

            if (match.Groups.Count == 0)
            {
                Logger.Warn("Found no digits in terminal caption '{0}'", firstCaption);
                return 0;
            }

            // When the caption holds no digits the match fails and its Value is empty, which the
            // check below turns into 0.
            string firstNumberString = match.Value;

            if (string.IsNullOrEmpty(firstNumberString))
            {
                Logger.Warn("First number string is empty");
                return 0;
            }

            Logger.Trace("First number string is '{0}'", firstNumberString);

            // A digit run too large for an int fails TryParse and falls through to 0.
            if (int.TryParse(firstNumberString, out var firstNumber))
            {
                Logger.Debug("First terminal number is {0}", firstNumber);
                return firstNumber;
            }

            Logger.Warn("Failed to parse '{0}' as integer", firstNumberString);
            return 0;
        }

        /// <summary>
        /// Only the caption decides the result; the parameters serve solely to report how many are
        /// dropped.
        /// </summary>
        private static bool ValidateTerminalCaption(IGroup terminalGroup, IEnumerable<IParameter> parameters)
        {
            if (string.IsNullOrEmpty(terminalGroup.Caption))
            {
                Logger.Warn("Found {0} terminal parameters with no terminal caption", parameters.Count());
                return false;
            }
            return true;
        }

        private PointerParameter GetPointerParameter(
            IEnumerable<IParameter> driveParameters,
            IGroup terminalGroup)
        {
            // Only the first pointer parameter is used. Any further pointer parameters in the
            // group become neither the pointer nor a property, since GetPropertyParameters takes
            // only non-pointer ones.
            IParameter pointerParameter = driveParameters.FirstOrDefault(p => p.IsParameterPointer);

            if (pointerParameter == null)
            {
                Logger.Warn("{0}: failed to find pointer parameter, therefore no terminal will be created", terminalGroup.Name);
                return null;
            }

            Logger.Debug("{0}: found pointer parameter '{1}'", terminalGroup.Name, pointerParameter.Name);

            // The factory builds a new pointer parameter from the found parameter's name plus
            // favorites drawn from the terminal group, so the terminal holds the factory's object,
            // not the device parameter itself.
            ObservableCollection<IParameter> favorites = _favoritesFactory.CreateFavorites(terminalGroup);
            return _parameterFactory.CreatePointerParameter(pointerParameter.Name, favorites);
        }

        private IEnumerable<ICachedToolParameter> GetPropertyParameters(
            IEnumerable<IParameter> driveParameters,
            IGroup terminalGroup)
        {
            // Each non-pointer parameter becomes a property created through the factory by name; a
            // group with none yields an empty list, never null.
            IParameter[] propertyParameters = driveParameters.Where(p => !p.IsParameterPointer).ToArray();
            var cachedToolParameters = new List<ICachedToolParameter>();

            if (propertyParameters.Length == 0)
            {
                Logger.Debug("{0}: found no property parameters", terminalGroup.Name);
            }
            else
            {
                Logger.Debug("{0}: found {1} property parameters", terminalGroup.Name, propertyParameters.Length);

                foreach (IParameter p in propertyParameters)
                {
                    Logger.Debug("{0}: found property parameter '{1}'", terminalGroup.Name, p.Name);
                    ICachedToolParameter cachedToolParameter = _parameterFactory.CreateParameter(p.Name);
                    cachedToolParameters.Add(cachedToolParameter);
                }
            }

            return cachedToolParameters;
        }
    }
}
