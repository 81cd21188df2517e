/*
 * Base view model for one safety boundary output. It holds the input selector, activate, reset and
 * ready parameters that a subclass constructor passes in, plus warning and information lists that
 * each Validate run refills. When the input selector's value changes, it first notifies bindings
 * that IsEnabled changed and then raises ValidationPropertiesChanged, so listeners can run
 * Validate again. Subclasses override Validate, call this base version first to empty both lists,
 * and report problems through AddWarning. Dispose detaches the handler that the constructor
 * attached.
 */
using FenveZa.Common.Utils;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Diagnostics;
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace FenveZa.Virgo.Views.Options.SafetyViews.BoundaryOutputs
{
    /// <summary>
    /// Boundary Output base class
    /// </summary>
    public abstract class BoundaryOutput : ViewModelBase, IDiagnosticsNode
    {
        #region Fields

        /// <summary>
        /// Raised through RaiseValidationPropertiesChanged whenever a parameter that Validate
        /// depends on changes, so a listener knows to validate again.
        /// </summary>
        internal event EventHandler ValidationPropertiesChanged;

        #endregion Fields

        #region Properties

        public ObservableCollection<string> WarningMessages { get; } = new ObservableCollection<string>();

        public ObservableCollection<string> InformationMessages { get; } = new ObservableCollection<string>();

        public abstract string Type { get; }

        public ISafetyParameter ActivateParameter { get; private set; }

        public InputSelectorParameter InputParameter { get; private set; }

        public InputSelectorParameter ResetParameter { get; private set; }

        public ISafetyParameter ReadyParameter { get; private set; }

        public abstract System.Collections.Generic.IEnumerable<ISafetyParameter> Parameters { get; }

        /// <summary>
        /// By default an output is always enabled and the setter ignores its value. Subclasses that
        /// can be switched off override this together with CanDisable.
        /// </summary>
        public virtual bool IsEnabled
        {
            get => true;
            set { }
        }

        public virtual bool CanDisable => false;
        #endregion Properties

        #region Constructors

        /// <summary>
        /// Any of the parameters may be null; SetupOutput passes null for reset. A value-changed
        /// handler is attached only when the input selector is non-null.
        /// </summary>
        protected BoundaryOutput(InputSelectorParameter inputSelector, ISafetyParameter activate, InputSelectorParameter reset, ISafetyParameter ready)
        {
            InputParameter = inputSelector;
            ActivateParameter = activate;
            ResetParameter = reset;
            ReadyParameter = ready;
            if (InputParameter != null)
            {
                InputParameter.ParameterValueChanged += OnInputParameter_ParameterValueChanged;
            }
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Removes the handler added in the constructor, so the input selector's event no longer
        /// references this instance.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (InputParameter != null)
            {
                InputParameter.ParameterValueChanged -= OnInputParameter_ParameterValueChanged;
            }
        }
        /// <summary>
        /// Empties both message lists so every run starts from nothing, then reports valid.
        /// Overrides call this first and turn the result false for each problem they find.
        /// </summary>
        internal virtual bool Validate()
        {
            WarningMessages.Clear();
            InformationMessages.Clear();
            return true;
        }

        protected void RaiseValidationPropertiesChanged()
        {
            ValidationPropertiesChanged?.Invoke(this, new EventArgs());
        }

        protected void AddWarning(string warning) => WarningMessages.Add(warning);

        protected void AddInformation(string information) => InformationMessages.Add(information);

        #endregion Methods

        #region IDiagnosticsNode

        /// <inheritdoc/>
        public ImageSource ImageSource
        {
            get
            {
                // Builds a new BitmapImage from the assembly-relative pack URI on every read.
                return new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("Images/Output.png"));
            }
        }

        /// <inheritdoc/>
        public string Name { get { return "Outputs"; } }

        #endregion

        #region EventHandler

        /// <summary>
        /// Subclasses derive IsEnabled from the input selector's value. A change therefore notifies
        /// bindings before listeners revalidate.
        /// </summary>
        private void OnInputParameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            RaisePropertyChanged(() => IsEnabled);
            RaiseValidationPropertiesChanged();
        }
        #endregion
    }
}
