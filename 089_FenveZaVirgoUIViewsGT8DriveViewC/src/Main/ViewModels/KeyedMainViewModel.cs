using System;
using System.Linq;
using FenveZa.Core;
using FenveZa.Parameters;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Utilities;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.ViewModels;
using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Main.ViewModels
{
    /// <summary>
    /// Defines the behaviour of the tools which can have a direct parameter key updates. E.g. Scope and Recorder.
    /// </summary>
    public abstract class KeyedMainViewModel : DriveViewModelBase
    {
        /// <summary>
        /// The logger
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Gets a value indicating whether this instance has monitoring
        /// </summary>
        protected abstract bool IsMonitoringUsed { get; }

        /// <summary>
        /// Gets the name of tools' parameter factory.
        /// </summary>
        protected abstract string ToolParameterFactoryName { get; }

        /// <summary>
        /// Gets or sets the tool parameters depending upon the parameters to create.
        /// </summary>
        /// <value>The tool parameters depending upon the parameters to create.</value>
        public KeyedToolParameterCollection ToolParameters { get; private set; }

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyedMainViewModel"/> class.
        /// </summary>
        protected KeyedMainViewModel()
        {
        }

        #endregion

        #region IMainViewModel Members

        /// <summary>
        /// Initialises the tool.
        /// </summary>
        public sealed override void Initialise()
        {
            // Initialise is sealed so every keyed tool runs the same order: base setup, clear,
            // build parameters, tool-specific setup, then raise changes.
            Logger.Debug("Initialising");

            base.Initialise();

            // Clearing first keeps a repeated Initialise from adding the same parameters to the
            // view twice.
            this.ViewParameters.Clear();

            this.AddParameters();
            // InitialiseMain runs after AddParameters, so a derived tool can rely on
            // ToolParameters being set.
            this.InitialiseMain();

            // Changes are raised only after InitialiseMain, so bindings read values the derived
            // tool may have adjusted.
            this.ToolParameters.RaiseParameterValueChanged();
            this.RaiseAllPropertiesChanged();

            // IsInitialised is set last, so it stays false if any step above throws.
            this.IsInitialised = true;

            Logger.Debug("Initialised");
        }

        #endregion

        /// <summary>
        /// Initialises specific tool.
        /// </summary>
        protected abstract void InitialiseMain();

        /// <summary>
        /// Called when view data requests values complete.
        /// </summary>
        protected override void OnViewData_RequestValuesComplete()
        {
            base.OnViewData_RequestValuesComplete();

            // Only view parameters that implement IToolParameter are told their values changed;
            // other entries are skipped.
            foreach (var editableParameter in this.ViewParameters.OfType<IToolParameter>())
            {
                editableParameter.RaiseParameterValueChanged();
            }
        }

        /// <summary>
        /// Adds the parameters.
        /// </summary>
        protected void AddParameters()
        {
            // The factory is resolved by name, so each tool supplies its own registered factory
            // via ToolParameterFactoryName.
            var keyedToolParameterFactory =
                IoC.GetInstance<KeyedToolParameterFactory>(this.ToolParameterFactoryName);

            keyedToolParameterFactory.Initialise(this);

            this.ToolParameters = keyedToolParameterFactory.CreateToolParameters();

            foreach (var editableToolParameter in this.ToolParameters)
            {
                // Parameters whose state is exactly ValidUnmodifiable are dropped; every
                // other status reaches the view.
                if (editableToolParameter.CheckParameterState(this) == UiValidStatus.ValidUnmodifiable)
                {
                    continue;
                }

                this.ViewParameters.Add(editableToolParameter);

                // Monitoring is switched on only for parameters that were added to the view.
                if (this.IsMonitoringUsed)
                {
                    editableToolParameter.SetMonitoring(this, true);
                }
            }
        }

        protected void RaiseEvent(EventHandler ev)
        {
            // The null check avoids a NullReferenceException when the event has no subscribers.
            if (ev != null)
            {
                ev(this, EventArgs.Empty);
            }
        }
    }
}
