using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.Base;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.General;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels;
using FenveZa.Services.UI.Views;

namespace FenveZa.Virgo.UI.Views.GT8.Feedback.Parameters
{
    /// <summary>
    /// The ParameterFactory creates parameters
    /// </summary>
    internal class ParameterFactory
    {
        /// <summary>
        /// Define a logger instance for this class
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        // Define member variables
        private readonly FeedbackViewModel _mainViewModel;
        /// <summary>
        /// Names already added, keyed by slot, so the same name on different slots produces
        /// separate parameters.
        /// </summary>
        private readonly Dictionary<int, List<string>> _addedParameterNamesBySlot;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterFactory" /> class.
        /// </summary>
        /// <param name="mainViewModel">The main view model.</param>
        internal ParameterFactory(FeedbackViewModel mainViewModel)
        {
            _mainViewModel = mainViewModel;
            // The view model's parameter list is cleared, so a new factory always starts from an
            // empty set.
            _mainViewModel.ViewParameters.Clear();
            _addedParameterNamesBySlot = new Dictionary<int, List<string>>();
        }

        /// <summary>
        /// Gets the view data.
        /// </summary>
        /// <value>
        /// The view data.
        /// </value>
        public FenveZa.Parameters.IParameters ViewData
        {
            get { return _mainViewModel.ViewDevice; }
        }

        /// <summary>
        /// Creates the parameter.
        /// </summary>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <returns>Parameter for that given name</returns>
        internal ICachedToolParameter CreateParameter(string parameterName)
        {
            var parameterDefinition = new SimpleParameterDefinition(_mainViewModel.ViewDevice, parameterName);
            return CreateParameter(parameterDefinition);
        }

        /// <summary>
        /// Creates the parameter.
        /// </summary>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <param name="interfaceCaption">Interface caption</param>
        /// <returns>Parameter for that given name</returns>
        internal ICachedToolParameter CreateParameter(string parameterName, string interfaceCaption)
        {
            var parameterDefinition = new SimpleParameterDefinition(_mainViewModel.ViewDevice, parameterName, interfaceCaption);
            return CreateParameter(parameterDefinition);
        }

        /// <summary>
        /// Creates the parameter.
        /// </summary>
        /// <param name="parameterDefinition">Definition of the parameter to create.</param>
        /// <returns>Parameter for the given definition</returns>
        internal ICachedToolParameter CreateParameter(ParameterDefinition parameterDefinition)
        {
            string parameterName = parameterDefinition.ParameterName;

            // A definition without a name produces no parameter and returns null.
            if (string.IsNullOrEmpty(parameterName))
            {
                return null;
            }

            int slotNumber = parameterDefinition.SlotNumber;

            List<string> addedParameterNames;
            if (!_addedParameterNamesBySlot.TryGetValue(slotNumber, out addedParameterNames))
            {
                addedParameterNames = new List<string>();
                _addedParameterNamesBySlot.Add(slotNumber, addedParameterNames);
            }

            if (addedParameterNames.Contains(parameterName))
            {
                // check if either it is already added or not.
                Logger.Debug("Returning existing instance of parameter '{0}'", parameterName);

                // Returns the existing instance instead of adding a duplicate. The cast yields
                // null for types that are not SimpleFeedbackParameter.
                return _mainViewModel.ViewParameters.First(vp => vp.Name.Equals(parameterName) && vp.ParentMenu.SlotNumber == slotNumber)
                       as SimpleFeedbackParameter;
            }

            ICachedToolParameter cachedToolParameter = parameterDefinition.CreateParameter();
            if (cachedToolParameter != null)
            {
                var parameterState = cachedToolParameter.CheckParameterState(_mainViewModel);

                // ParameterMigrationFailed still counts as displayable, so mismatched settings are
                // shown with an error instead of being hidden.
                bool isValidParameter = parameterState == UiValidStatus.Valid || parameterState == UiValidStatus.ParameterMigrationFailed;

                var typeName = cachedToolParameter.GetType().Name;
                var parameterInformation = string.Format("{0} '{1}'", typeName, parameterName);

                if (isValidParameter)
                {
                    Logger.Debug("Adding {0} to ViewParameters", parameterInformation);

                    _mainViewModel.ViewParameters.Add(cachedToolParameter);
                    // The name is recorded only after a successful add, so rejected parameters can
                    // be retried later.
                    addedParameterNames.Add(parameterName);

                    return cachedToolParameter;
                }
            }

            // Null means the definition produced nothing or the state check rejected the
            // parameter.
            return null;
        }
    }
}
