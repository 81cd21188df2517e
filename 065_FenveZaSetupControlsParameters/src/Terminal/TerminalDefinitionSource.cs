/*
 * Turns a device's visible terminal-group parameters into TerminalDefinition objects, one per
 * group, sorted by terminal index. Parameters are grouped by their first group whose name starts
 * with "Terminal". Each group needs a caption and a pointer parameter, and its other parameters
 * are searched by name fragments for the invert, source, mode and state roles. The filter keeps
 * digital or analogue terminals, judged by whether the pointer's name contains "Analog". A group
 * that fails a check yields null and is left out.
 */
using FenveZa.Common.Devices;
using FenveZa.DeviceSupport;
using FenveZa.Devices;
using FenveZa.Parameters;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace FenveZa.Setup.Controls.Parameters.Terminal
{
    public class TerminalDefinitionSource
    {
        internal static readonly ILogger logger = LogManager.GetCurrentClassLogger();

        public List<TerminalDefinition> GetTerminals(
            IDevice device,
            TerminalFilter filter = TerminalFilter.None,
            bool showSlot = true)
        {
            var terminalParameters = BuildTerminalParameters(device);
            var terminals = BuildTerminals(device, terminalParameters, filter, showSlot);
            // Ascending by Index. List.Sort is not stable, so terminals with equal indices may
            // come back in any order.
            terminals.Sort((a, b) => a.Index.CompareTo(b.Index));
            return terminals;
        }

        public IParameter[] BuildTerminalParameters(IDevice device)
        {
            // Parameters that are not visible are dropped before grouping.
            return device.ParameterSearch("Group==Terminal*")
                         .Where(p => p.Visible)
                         .ToArray();
        }

        public List<TerminalDefinition> BuildTerminals(
            IDevice device,
            IParameter[] terminalParameters,
            TerminalFilter filter,
            bool showSlot)
        {
            var terminalDefinitions = new List<TerminalDefinition>();

            foreach (var terminalParameterGrouping in GetTerminalParameterGroupings(terminalParameters))
            {
                var terminal = CreateTerminal(device, terminalParameterGrouping, filter, showSlot);
                if (terminal != null)
                {
                    terminalDefinitions.Add(terminal);
                }
            }

            return terminalDefinitions;
        }

        private IEnumerable<IGrouping<IGroup, IParameter>> GetTerminalParameterGroupings(IParameter[] terminalParameters)
        {
            // The grouping key is the first group whose name starts with "Terminal", so each
            // parameter lands in exactly one group.
            return terminalParameters
                .GroupBy(t => t.Groups
                               .FirstOrDefault(g => g.Name.StartsWith("Terminal")))
                .ToArray();
        }

        private TerminalDefinition CreateTerminal(
            IDevice device,
            IGrouping<IGroup, IParameter> parameterGrouping,
            TerminalFilter filter,
            bool showSlot)
        {
            var group = parameterGrouping.Key;

            if (!ValidateTerminalCaption(group, parameterGrouping))
            {
                // An invalid caption is logged and the group gives no definition.
                logger.Warn("Could not validate terminal caption");
                return null;
            }

            // Terminal pointer parameter - this is what we need to control the drive.
            // We also want to know if it is an analog terminal.
            var pointer = GetPointerParameter(parameterGrouping, group);

            if (pointer != null)
            {
                // Case-sensitive, so "Analogue" also matches but "analog" does not.
                bool analogue = pointer.Name.Contains("Analog");

                // None keeps every terminal, DigitalOnly keeps non-analogue ones, and AnalogueOnly
                // keeps analogue ones.
                if (filter == TerminalFilter.None ||
                    (filter == TerminalFilter.DigitalOnly && !analogue) ||
                    (filter == TerminalFilter.AnalogueOnly && analogue))
                {
                    // Terminal index is the number taken from the digits of the terminal caption
                    var terminalIndex = 0;
                    int[] terminalIndices = null;

                    var parameters = GetPropertyParameters(parameterGrouping, group);
                    // A group holding only the pointer has no property parameters and yields null.
                    if (parameters != null && parameters.Count() > 0)
                    {
                        var terminalCaption = group.Caption;
                        
                        // A combined caption gets one index per segment; for example, "T41/T42"
                        // gives [41, 42].
                        if (terminalCaption.Contains("/"))
                        {
                            var split = terminalCaption.Split('/');
                            terminalIndices = new int[split.Length];
                            var counter = 0;
                            foreach (var caption in split)
                            {
                                // Digits are concatenated wherever they sit in the segment. A
                                // segment with no digits makes int.Parse throw a FormatException.
                                terminalIndices[counter] = int.Parse(new string(caption.Where(chr => char.IsDigit(chr)).ToArray()));
                                counter++;
                            }
                        }
                        else
                        {
                            // Example: "T24" gives 24.
                            terminalIndex = int.Parse(new string(terminalCaption.Where(chr => char.IsDigit(chr)).ToArray()));
                        }

                        // Terminal number is the number at the start of the terminal caption
                        var terminalNumber = GetFirstTerminalNumber(group);

                        // Matching is case-insensitive on a substring of the name, and the first
                        // match in collection order wins. "mode" therefore takes any name
                        // containing it.
                        var invert = FindParameterInCollection("Invert", parameters);
                        var source = FindParameterInCollection("Output Select", parameters);
                        var mode = FindParameterInCollection("mode", parameters);

                        IParameter state = null;
                        if (analogue)
                        {
                            state = FindParameterInCollection("AnalogueInput", parameters);
                        }
                        else
                        {
                            state = FindParameterInCollection("State", parameters);
                        }

                        if (terminalIndices is null)
                        {
                            return new TerminalDefinition(terminalIndex, pointer, null, invert, source, mode, state, true);
                        }
                        else
                        {
                            return new TerminalDefinition(terminalIndices, pointer, null, invert, source, mode, state, true);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first parameter whose lower-cased name contains the lower-cased caption, or
        /// null when none does.
        /// </summary>
        private IParameter FindParameterInCollection(string caption, IEnumerable<IParameter> parameters)
        {
            IParameter parameter = null;

            var matches = parameters.Where(parameter => parameter.Name.ToLower().Contains(caption.ToLower()));
            if (matches.Count() > 0)
            {
                parameter = matches.First();
            }

            return parameter;
        }

        private bool ValidateTerminalCaption(IGroup terminalGroup, IEnumerable<IParameter> parameters)
        {
            if (string.IsNullOrEmpty(terminalGroup.Caption))
            {
                logger.Warn("Found {0} terminal parameters with no terminal caption", parameters.Count());
                // If this happens it's a bug in our data, so log it.
                return false;
            }
            return true;
        }

        private IParameter GetPointerParameter(
            IEnumerable<IParameter> driveParameters,
            IGroup terminalGroup)
        {
            // Takes the first pointer parameter in the group; a group without one yields no
            // terminal.
            return driveParameters.FirstOrDefault(p => p.IsParameterPointer);
        }

        private IEnumerable<IParameter> GetPropertyParameters(
            IEnumerable<IParameter> driveParameters,
            IGroup terminalGroup)
        {
            return driveParameters.Where(p => !p.IsParameterPointer).ToArray();
        }

        /// <summary>
        /// Gets the first terminal number within the group.
        /// </summary>
        private int GetFirstTerminalNumber(IGroup terminalGroup)
        {
            logger.Debug("Finding first terminal number from terminal group caption '{0}'", terminalGroup.Caption);

            // Every failure path logs a warning and returns 0.
            if (string.IsNullOrEmpty(terminalGroup.Caption))
            {
                logger.Warn("Terminal group caption is empty");
                return 0;
            }

            var terminalCaptions = terminalGroup.Caption.Split('/');
            if (terminalCaptions.Length == 0)
            {
                logger.Warn("Failed to split terminal group caption into segments");
                return 0;
            }

            logger.Trace("Found {0} terminal captions", terminalCaptions.Length);
            string firstTerminalCaption = terminalCaptions[0];

            if (string.IsNullOrEmpty(firstTerminalCaption))
            {
                logger.Warn("First terminal caption is empty", firstTerminalCaption);
                return 0;
            }

            logger.Trace("First terminal caption is '{0}'", firstTerminalCaption);

            // Takes the first run of digits, so "T41" from "T41/T42" gives 41.
            var numberMatches = Regex.Match(firstTerminalCaption, "[0-9]+");

            if (numberMatches.Groups.Count == 0)
            {
                logger.Warn("Found no digits in terminal caption '{0}'", firstTerminalCaption);
                return 0;
            }

            var firstNumberString = numberMatches.Value;

            if (String.IsNullOrEmpty(firstNumberString))
            {
                logger.Warn("First number string is empty");
                return 0;
            }

            logger.Trace("First number string is '{0}'", firstNumberString);

            int firstNumber;
            // A digit run too long for an int fails TryParse and falls through to 0.
            if (int.TryParse(firstNumberString, out firstNumber))
            {
                logger.Debug("First terminal number is {0}", firstNumber);
                return firstNumber;
            }

            logger.Warn("Failed to parse '{0}' as integer", firstNumberString);
            return 0;
        }
    }
}
