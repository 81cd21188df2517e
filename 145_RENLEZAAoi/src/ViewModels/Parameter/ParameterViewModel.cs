/*
 * Presents a parameter model to WPF parameter controls. Instances can only be made through the
 * nested Builder, which supplies the model and optional context help. Display properties are
 * passed straight from the model, and every model property change is re-raised under the same name
 * so bindings refresh. Validity is reduced to Blank or Valid by visibility, and HelpId composes a
 * context-help key from the help settings and the parameter name.
 */
using RENLEZA.Aoi.ContextHelp;
using FenveZa.Common.WPFUserControls.Parameters;
using FenveZa.Parameters;

namespace RENLEZA.Aoi.ViewModels.Parameter
{
    public class ParameterViewModel : ParameterViewModelBase, IParameterViewModel
    {
        #region Builder

        /// <summary>
        /// The only way to create the view model, since the constructor is private. ParameterModel
        /// must be set before Build, and ContextHelp may be left null.
        /// </summary>
        public class Builder
        {
            public Models.IParameterModel ParameterModel { get; set; }
            public IContextHelpModel ContextHelp { get; set; }

            public IParameterViewModel Build()
            {
                return new ParameterViewModel(this);
            }
        }

        #endregion Builder

        private readonly Models.IParameterModel _parameter;
        private readonly IContextHelpModel _contextHelp;

        #region Constructors

        /// <summary>
        /// ParameterModel is subscribed to without a null check, so Build needs a non-null model.
        /// </summary>
        private ParameterViewModel(Builder builder) : base(builder.ParameterModel, null)
        {
            _parameter = builder.ParameterModel;
            _contextHelp = builder.ContextHelp;
            // Every model notification is forwarded by name, so the pass-through properties below
            // update without a handler of their own.
            _parameter.PropertyChanged += (sender, args) =>
            {
                RaisePropertyChanged(args.PropertyName);
            };
        }

        #endregion Constructors

        #region Public methods

        public string Description => _parameter.Description;

        public DisplayMode DisplayMode => _parameter.DisplayMode;

        public bool DisplayNumericSpinner => _parameter.DisplayNumericSpinner;

        public DisplayType OverridingDisplayType => _parameter.OverridingDisplayType;

        public bool IsPointedAtParameterVisible => _parameter.IsPointedAtParameterVisible;

        public string PointedParameterCaption => _parameter.PointedParameterCaption;

        public string UnitSymbol => _parameter.UnitSymbol;

        public override UiValidStatus CheckParameterState(object checkObject)
        {
            // No base parameter, or an invisible one, gives Blank. Anything else gives Valid, and
            // checkObject is not consulted.
            var state = _baseParameter == null ||
                        !_baseParameter.Visible
                ? UiValidStatus.Blank
                : UiValidStatus.Valid;

            // A notification is raised only when the state actually changes. Repeated checks with
            // the same result stay silent.
            if (state == ParameterValidState)
            {
                return ParameterValidState;
            }
            ParameterValidState = state;
            RaisePropertyChanged(nameof(ParameterValidState));
            return ParameterValidState;
        }

        public override string LogicErrorText { get; protected set; }

        public string HelpId
        {
            get
            {
                // With prefix "Drive" and no help id, a parameter named P1 yields "Drive_Pr-P1".
                // With no context help at all, the result is just "Pr-P1".
                var controPrefix = string.IsNullOrEmpty(_contextHelp?.ContextHelpPrefix) ? string.Empty : _contextHelp?.ContextHelpPrefix + "_";
                var id = string.IsNullOrEmpty(_contextHelp?.ContextHelpId) ? "Pr-" + Name : _contextHelp?.ContextHelpId ?? string.Empty;
                return controPrefix + id;
            }
        }
        #endregion Public methods

        /// <summary>
        /// Explicit interface implementation that exposes the base Exists value through
        /// IParameterViewModel.
        /// </summary>
        bool IParameterViewModel.Exists => base.Exists;
    }

}
