/*
 * Base for a property that follows a single drive parameter. Initialise and RemoveMonitors add and
 * remove that parameter on a value monitor. DetermineRelevance matches incoming parameter numbers
 * against it, and Update stores the new value. Subclasses set MonitoredParameterNumber and can
 * fetch mnemonic captions or tooltips, which are read with one retry.
 */
namespace FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using FenveZa.Connect.Views.ProjectOverview.Extensions;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using NLog;

    internal abstract class SimpleMonitoredProperty : IMonitoredProperty
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Null means nothing is monitored, in which case Initialise and RemoveMonitors do nothing.
        /// </summary>
        public ParameterNumber MonitoredParameterNumber { get; protected set; }

        public PValue MonitoredValue { get; private set; }

        public virtual void Initialise(IValueMonitor valueMonitor)
        {
            if (this.MonitoredParameterNumber != null)
            {
                valueMonitor.AddMonitor(this.MonitoredParameterNumber);
            }
        }

        public bool DetermineRelevance(ParameterNumber parameterNumber)
        {
            return parameterNumber.Equals(this.MonitoredParameterNumber);
        }

        /// <summary>
        /// The parameter number is ignored, so the value is stored even if the number does not
        /// match; DetermineRelevance is the only filter.
        /// </summary>
        public void Update(ParameterNumber parameterNumber, PValue newValue)
        {
            this.Update(newValue);
        }

        /// <summary>
        /// Virtual so that subclasses can react to a new value. An override that skips the base
        /// call leaves MonitoredValue unchanged.
        /// </summary>
        public virtual void Update(PValue newValue)
        {
            this.MonitoredValue = newValue;
        }

        public void RemoveMonitors(IValueMonitor valueMonitor)
        {
            if (this.MonitoredParameterNumber != null)
            {
                valueMonitor.RemoveMonitor(this.MonitoredParameterNumber);
            }
        }

        /// <summary>
        /// Same as the two-argument overload with no setup menu, which changes only the wording of
        /// log messages.
        /// </summary>
        protected IEnum[] GetMnemonicCaptions(IParameter monitoredParameter)
        {
            return this.GetMnemonicCaptions(monitoredParameter, null);
        }

        protected IEnum[] GetMnemonicCaptions(IParameter monitoredParameter, int? setupMenuNumber)
        {
            // ToArray snapshots the caption list, so later changes to that list do not affect the
            // returned array.
            Func<IParameter, IEnum[]> captionRetriever = parameter => parameter.MnemonicCaptionList.ToArray();
            return this.GetMnemonicItems(monitoredParameter, setupMenuNumber, captionRetriever, "captions");
        }

        protected IEnum[] GetMnemonicToolTips(IParameter monitoredParameter, int? setupMenuNumber)
        {
            Func<IParameter, IEnum[]> tooltipRetriever = parameter => parameter.MnemonicToolTipList.ToArray();
            return this.GetMnemonicItems(monitoredParameter, setupMenuNumber, tooltipRetriever, "tooltips");
        }

        /// <summary>
        /// Calls mnemonicFunc, and on any exception logs it and tries once more; a second exception
        /// yields an empty array. Both callers' lambdas call ToArray, so a null list throws and
        /// takes this retry path. The result is logged by its size and returned.
        /// </summary>
        private IEnum[] GetMnemonicItems(
            IParameter monitoredParameter,
            int? setupMenuNumber,
            Func<IParameter, IEnum[]> mnemonicFunc,
            string mnemonicDescription)
        {
            string parameterDescription;
            if (setupMenuNumber.HasValue)
            {
                // With setup menu 3, this reads "mnemonic captions for <Identifier> (<Name>) and
                // setup menu 3".
                parameterDescription = string.Format(
                    "mnemonic {0} for {1} ({2}) and setup menu {3}",
                    mnemonicDescription,
                    monitoredParameter.Identifier,
                    monitoredParameter.Name,
                    setupMenuNumber.Value);
            }
            else
            {
                parameterDescription =
                    "mnemonic " + mnemonicDescription + " for " + monitoredParameter.Identifier + " ("
                    + monitoredParameter.Name + ")";
            }

            IEnum[] mnemonics;
            try
            {
                mnemonics = mnemonicFunc(monitoredParameter);
            }
            catch (Exception exception)
            {
                Logger.Warn("Retrying " + parameterDescription + ": " + exception.Message + ".");
                try
                {
                    mnemonics = mnemonicFunc(monitoredParameter);
                }
                catch (Exception secondException)
                {
                    Logger.Warn("Abandoning retries for " + parameterDescription + ": " + secondException.Message + ".");
                    var emptyCollection = new List<IEnum>();
                    mnemonics = emptyCollection.ToArray();
                }
            }

            if (mnemonics == null)
            {
                Logger.Warn("Failed to find " + parameterDescription + ".");
            }
            else if (!mnemonics.Any())
            {
                Logger.Debug("Found empty set of " + parameterDescription + ".");
            }
            else
            {
                Logger.Debug(string.Format("Found {0} {1}.", mnemonics.Length, parameterDescription));
            }

            return mnemonics;
        }
    }
}
