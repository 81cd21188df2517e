/*
 * Base view model for a safety input circuit that holds an output selector, an activate, a reset
 * and a ready parameter, plus the warning and information messages shown for it. Subclasses supply
 * Type and Parameters and may extend Validate. The base Validate clears both message lists and the
 * output selector's warning, then reports success. Changes to the output selector's selected
 * inputs are forwarded as ValidationPropertiesChanged. The constructor makes that subscription and
 * Dispose removes it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using FenveZa.Common.Utils;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Diagnostics;

namespace FenveZa.Virgo.Views.Options.SafetyViews.BoundaryInputs
{
    /// <summary>
    /// Common base for different types of safety circuit.
    /// </summary>
    /// <remarks>
    /// It is bindable.
    /// </remarks>
    public abstract class BoundaryInput : ViewModelBase, IDiagnosticsNode
    {
        protected BoundaryInput(OutputSelectorParameter outputSelector,
            ISafetyParameter activate,
            InputSelectorParameter reset,
            ISafetyParameter ready)
        {
            OutputParameter = outputSelector;
            ActivateParameter = activate;
            ResetParameter = reset;
            ReadyParameter = ready;

            // With a null output selector no handler is attached, and Dispose makes the same null
            // check before unsubscribing.
            if (OutputParameter != null)
            {
                OutputParameter.SelectedInputParameters.CollectionChanged += OnOutputParameter_SelectedInputParameters_CollectionChanged;
            }
        }

        public abstract string Type { get; }
        
        public ObservableCollection<string> WarningMessages { get; } = new ObservableCollection<string>();

        public ObservableCollection<string> InformationMessages { get; } = new ObservableCollection<string>();

        public OutputSelectorParameter OutputParameter { get; private set; }
        public ISafetyParameter ActivateParameter { get; private set; }
        public InputSelectorParameter ResetParameter { get; private set; }
        public ISafetyParameter ReadyParameter { get; private set; }

        /// <summary>
        /// Raised through RaiseValidationPropertiesChanged, either by subclasses or whenever the
        /// output selector's SelectedInputParameters collection changes.
        /// </summary>
        internal event EventHandler ValidationPropertiesChanged;

        /// <summary>
        /// The base always reports enabled and discards writes, so only an override can hold an
        /// enabled state.
        /// </summary>
        public virtual bool IsEnabled
        {
            get => true;
            set { }
        }

        public virtual bool CanDisable => false;
        public abstract IEnumerable<ISafetyParameter> Parameters { get; }

        /// <summary>
        /// A new BitmapImage is built from the assembly-relative Images/Input.png on every read.
        /// </summary>
        public ImageSource ImageSource => new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("Images/Input.png"));

        public string Name => "Inputs";

        public override void Dispose()
        {
            if (OutputParameter != null)
            {
                OutputParameter.SelectedInputParameters.CollectionChanged -= OnOutputParameter_SelectedInputParameters_CollectionChanged;
            }
            base.Dispose();
        }

        /// <summary>
        /// Returning true means valid. When an override calls this before adding its own messages,
        /// messages from an earlier run are cleared first and do not pile up.
        /// </summary>
        internal virtual bool Validate()
        {
            // Default behaviour is to set no errors / warnings
            WarningMessages.Clear();
            InformationMessages.Clear();

            OutputParameter.WarningMessage = null;

            return true;
        }
        
        protected void RaiseValidationPropertiesChanged()
        {
            // The null-conditional call makes raising the event a no-op when nothing is
            // subscribed.
            ValidationPropertiesChanged?.Invoke(this, new EventArgs());
        }

        protected void AddWarning(string warning)
        {
            WarningMessages.Add(warning);
        }

        protected void AddInformation(string information)
        {
            InformationMessages.Add(information);
        }

        private void OnOutputParameter_SelectedInputParameters_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaiseValidationPropertiesChanged();
        }
        
    }
}
