/*
 * Models one position interface of the feedback view. Initialise builds its encoder selection from
 * the device type parameter, an optional error detection model, and the list of feedback
 * parameters this interface actually has. It then checks each parameter against the selected
 * encoder. Parameters that raise RefreshUi make that check run again for every parameter.
 * FeedbackViewModel creates the shared ParameterFactory and calls Initialise once for each
 * interface.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Devices;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.Base;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.PositionInterface.Linear;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.PositionInterface.Refresh;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.PositionInterface.Rotary;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.PositionInterface.Standard;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Parameters;
using FenveZa.Virgo.UI.Views.GT8.Feedback.PositionInterfaces;

namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels
{
    /// <summary>
    /// One position interface (P1/P2 of the drive or of an encoder module): its encoder selection
    /// (from its device type parameter) and the feedback parameters that exist for it, each
    /// checked against the selected encoder.
    /// </summary>
    public class PositionInterfaceViewModel : ViewModelBase
    {
        /// <summary>
        /// The SI encoder module (one interface): its parameters carry no P1/P2 prefix.
        /// </summary>
        private const int SiEncoderClassifier = 65641;

        private readonly FeedbackViewModel _feedbackViewModel;

        /// <summary>
        /// IsSiEncoder is fixed here from the host's classifier; the parameter list starts empty
        /// and only Initialise fills it.
        /// </summary>
        internal PositionInterfaceViewModel(PositionInterfaceLocation positionInterfaceLocation, FeedbackViewModel feedbackViewModel,
            IClassifier hostClassifier, string displayName, string description, Uri imageUri)
        {
            PositionInterfaceLocation = positionInterfaceLocation;
            _feedbackViewModel = feedbackViewModel;
            IsSiEncoder = Products.IsOneOf(hostClassifier, SiEncoderClassifier);
            DisplayName = displayName;
            Description = description;
            ImageUri = imageUri;
            Parameters = new ObservableCollection<ICachedToolParameter>();
        }

        public PositionInterfaceLocation PositionInterfaceLocation { get; }

        internal bool IsSiEncoder { get; }

        public string DisplayName { get; }

        public string Description { get; }

        public Uri ImageUri { get; }

        /// <summary>
        /// Null until Initialise sets it, and never null afterwards.
        /// </summary>
        public EncoderSelection Encoder { get; private set; }

        /// <summary>
        /// Stays null when the interface has no error detection level parameter.
        /// </summary>
        public ErrorDetectionViewModel ErrorDetection { get; private set; }

        public ObservableCollection<ICachedToolParameter> Parameters { get; }

        public override string ToString()
        {
            // Lets a list that shows its items as text show the display name.
            return DisplayName;
        }

        /// <summary>
        /// The device type parameter gives the encoder selection; an interface without one has the
        /// fixed (AB) encoder.
        /// </summary>
        internal void Initialise(ParameterFactory factory)
        {
            // CreateParameter returns null when the interface lacks the parameter, and that
            // selects the fixed encoder below.
            ICachedToolParameter deviceType = factory.CreateParameter(new DeviceTypeParameterDefinition(factory.ViewData, this));
            Encoder = deviceType != null ? new VariableEncoderSelection(deviceType, this) : new FixedEncoderSelection();

            // Created after Encoder because the error detection model is given the encoder
            // selection.
            ICachedToolParameter errorDetectionLevel = factory.CreateParameter(new ErrorDetectionLevelParameterDefinition(factory.ViewData, this));
            if (errorDetectionLevel != null)
            {
                ErrorDetection = new ErrorDetectionViewModel(errorDetectionLevel, Encoder);
            }

            // Parameters are added in this order, and any definition the factory cannot create for
            // this interface is left out; the device type and error detection level definitions
            // are created again here so that they also appear in Parameters.
            ParameterDefinition[] definitions =
            {
                new DeviceTypeParameterDefinition(factory.ViewData, this),
                new AutoConfigSelectParameterDefinition(factory.ViewData, this),
                new LinearFeedbackParameterDefinition(factory.ViewData, this),
                new RotaryLinesPerRevParameterDefinition(factory.ViewData, this),
                new RotaryTurnsBitsParameterDefinition(factory.ViewData, this),
                new LinearCommsPitchParameterDefinition(factory.ViewData, this),
                new LinearLinePitchParameterDefinition(factory.ViewData, this),
                new SupplyVoltageParameterDefinition(factory.ViewData, this),
                new CommsBaudRateParameterDefinition(factory.ViewData, this),
                new CommsBitsParameterDefinition(factory.ViewData, this),
                new CalculationTimeParameterDefinition(factory.ViewData, this),
                new AdditionalPowerUpDelayParameterDefinition(factory.ViewData, this),
                new AdditionalConfigurationParameterDefinition(factory.ViewData, this),
                new SsiBinaryModeParameterDefinition(factory.ViewData, this),
                new SsiIncrementalParameterDefinition(factory.ViewData, this),
                new ResolverPolesParameterDefinition(factory.ViewData, this),
                new ResolverExcitationParameterDefinition(factory.ViewData, this),
                new PolePitchParameterDefinition(factory.ViewData, this),
                new TerminationSelectParameterDefinition(factory.ViewData, this),
                new FeedbackFilterParameterDefinition(factory.ViewData, this),
                new FeedbackReverseParameterDefinition(factory.ViewData, this),
                new PositionFeedbackLockParameterDefinition(factory.ViewData, this),
                new NormalisationTurnsParameterDefinition(factory.ViewData, this),
                new MaximumReferenceParameterDefinition(factory.ViewData, this),
                new ReferenceScalingParameterDefinition(factory.ViewData, this),
                new ReferenceDestinationParameterDefinition(factory.ViewData, this),
                new ErrorDetectionLevelParameterDefinition(factory.ViewData, this)
            };

            foreach (ParameterDefinition definition in definitions)
            {
                ICachedToolParameter parameter = factory.CreateParameter(definition);
                if (parameter != null)
                {
                    Parameters.Add(parameter);
                    // Only parameters of type RefreshUiFeedbackParameter are subscribed to
                    // RefreshUi.
                    var refreshing = parameter as RefreshUiFeedbackParameter;
                    if (refreshing != null)
                    {
                        refreshing.RefreshUi += OnRefreshUi;
                    }
                }
            }

            // Runs once the list is complete, so every parameter starts out checked against the
            // current encoder.
            RefreshParameters();
        }

        /// <summary>
        /// Checks each parameter again against the encoder now selected on the interface.
        /// </summary>
        private void RefreshParameters()
        {
            // Parameters of other types are not checked; only SimpleFeedbackParameter takes the
            // encoder and the state check.
            foreach (SimpleFeedbackParameter parameter in Parameters.OfType<SimpleFeedbackParameter>())
            {
                // With no encoder selected, each parameter gets null, so its check cannot use an
                // earlier encoder.
                parameter.SelectedEncoderOnPositionInterface = Encoder.HasSelectedEncoder ? Encoder.SelectedEncoder : null;
                // The check receives the whole feedback view model, not only this interface.
                parameter.CheckParameterState(_feedbackViewModel);
            }

            // The collection itself is unchanged; the notification makes bindings to Parameters
            // read it again after the states have changed.
            RaisePropertyChanged(() => Parameters);
        }

        private void OnRefreshUi(object sender, EventArgs e)
        {
            // A RefreshUi from any one parameter rechecks all of them, because they share the
            // interface's encoder selection.
            RefreshParameters();
        }
    }
}
