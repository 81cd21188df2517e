/*
 * Presents the feedback-interface settings of a PositionInterfaceModel as a templated WPF control.
 * When the PositionInterface dependency property changes, it builds a FeedbackInterfaceProvider
 * for the new model, subscribes to the provider's encoder-type and error-detection events, and
 * re-raises property notifications so bindings refresh. Tab visibility, the linear/rotary choice
 * and the help identifier follow the selected encoder type, which is found by matching the
 * parameter's mnemonic caption against EncoderType names or descriptions. Each error-detection
 * checkbox maps to one bit of the provider's error-detection parameter and is shown only for the
 * encoder types listed for it.
 */
using FenveZa.Common.Extensions;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Mechanical.Feedback;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Setup.Controls.MotorAndFeedback.Models;
using FenveZa.Setup.Controls.MotorAndFeedback.Parameters;
using FenveZa.Setup.Parameters;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Controls
{
  public partial class InterfaceControl : Control, System.ComponentModel.INotifyPropertyChanged
  {
    /// <summary>
    /// Owned by this control: created for each new PositionInterface model and disposed when the
    /// model is replaced or cleared.
    /// </summary>
    private FeedbackInterfaceProvider _parameterProvider;


    /// <summary>
    /// Encoder types for which CanBeLinear is false; a new list is built on every read.
    /// </summary>
    private static List<EncoderType> LinearInvalidTypes
    {
      get
      {
        return new List<EncoderType>
        {
          EncoderType.Resolver,
          EncoderType.CommOnly
        };
      }
    }

    /// <summary>
    /// Registers PositionInterface with a change callback and points DefaultStyleKey at this type,
    /// so WPF looks up the theme style and template keyed to InterfaceControl.
    /// </summary>
    static InterfaceControl()
    {
      PositionInterfaceModelProperty =
        DependencyProperty.Register(
          "PositionInterface",
          typeof(PositionInterfaceModel),
          typeof(InterfaceControl),
          new PropertyMetadata(null, OnPositionInterfaceChanged));

      DefaultStyleKeyProperty.OverrideMetadata(typeof(InterfaceControl), new FrameworkPropertyMetadata(typeof(InterfaceControl))); 
    }

    public InterfaceControl()
    {
      // The command parameter is a string from the view: "Linear" sets IsLinear to true, "Rotary"
      // sets it to false, and any other string, or a missing model, leaves the model untouched.
      ToggleLinearCommand = new DelegateCommand<string>(s =>
      {
        if (PositionInterface == null)
        {
          return;
        }

        switch (s)
        {
          case "Linear":
            PositionInterface.IsLinear = true;
            break;
          case "Rotary":
            PositionInterface.IsLinear = false;
            break;
        }
      });
    }

    private static void OnPositionInterfaceChanged(
      DependencyObject d,
      DependencyPropertyChangedEventArgs e)
    {
      // Forwards the static dependency-property callback to the instance, passing old and new
      // values as models; a value of another type arrives as null.
      if (d is InterfaceControl ic)
      {
        ic.OnPositionInterfaceChanged(e.OldValue as PositionInterfaceModel,
                                      e.NewValue as PositionInterfaceModel);
      }
    }

    private void OnPositionInterfaceChanged(PositionInterfaceModel c,
                                            PositionInterfaceModel newModel)
    {
      // Event handlers are detached before Dispose, so the outgoing provider cannot call back into
      // this control while it is torn down or afterwards.
      if (ParameterProvider != null)
      {
        ParameterProvider.EncoderTypeChanged -= OnEncoderTypeChanged;
        ParameterProvider.ErrorDetectionChanged -= OnErrorDetectionChanged;
        ParameterProvider.Dispose();
        ParameterProvider = null;
      }

      if (newModel != null)
      {
        // The provider loads its own parameters before handlers are attached, and the
        // control-level RefreshParameters then raises the notifications bindings need. Setting the
        // model to null leaves ParameterProvider null, and every getter below then falls back to
        // its empty or collapsed value.
        ParameterProvider = new FeedbackInterfaceProvider(newModel);
        ParameterProvider.RefreshParameters();
        ParameterProvider.EncoderTypeChanged += OnEncoderTypeChanged;
        ParameterProvider.ErrorDetectionChanged += OnErrorDetectionChanged;

        RefreshParameters();
      }
    }

    private void OnErrorDetectionChanged(object sender, EventArgs e)
    {
      RaiseErrorDetectionValueChangedEvents();
      RaiseErrorDetectionVisibilityChangedEvents();
    }

    private void OnEncoderTypeChanged(object sender, EventArgs e)
    {
      RefreshParameters();
    }

    #region Properties

    public PositionInterfaceModel PositionInterface
    {
      get
      {
        return (PositionInterfaceModel)GetValue(PositionInterfaceModelProperty);
      }
      set
      {
        SetValue(PositionInterfaceModelProperty, value);
      }
    }

    public FeedbackInterfaceProvider ParameterProvider
    {
      get
      {
        return _parameterProvider;
      }
      set
      {
        // SetField raises PropertyChanged("ParameterProvider") only when the reference actually
        // changes.
        _ = SetField(ref _parameterProvider, value);
      }
    }

    private bool _showBasicTab;

    public ICommand ToggleLinearCommand { get; }

    public bool ShowBasicTab
    {
      get
      {
        return _showBasicTab;
      }
      set
      {
        _ = SetField(ref _showBasicTab, value);
      }
    }

    private bool _showAdvancedTab;

    public bool ShowAdvancedTab
    {
      get
      {
        return _showAdvancedTab;
      }
      set
      {
        _ = SetField(ref _showAdvancedTab, value);
      }
    }

    /// <summary>
    /// Resolves the current encoder caption to an EncoderType and allows linear mode unless that
    /// type is Resolver or CommOnly. The view learns of changes only through the explicit
    /// OnPropertyChanged("CanBeLinear") calls.
    /// </summary>
    public bool CanBeLinear
    {
      get
      {
        return !LinearInvalidTypes
          .Contains(GetEncoderType(ParameterProvider?.EncoderTypeParameter?.BaseParameter
            ?.MnemonicCaption));
      }
    }

    private TabControl _parameterTabControl;
    public static readonly DependencyProperty PositionInterfaceModelProperty;
    private string _encoderTypeHelpIdentifier;

    public string EncoderTypeHelpIdentifier
    {
      get
      {
        return _encoderTypeHelpIdentifier;
      }
      set
      {
        _ = SetField(ref _encoderTypeHelpIdentifier, value);
      }
    }

    private ITrackedParameter _rfcFeedbackModeParameter;

    public ITrackedParameter RFCFeedbackModeParameter
    {
      get
      {
        return _rfcFeedbackModeParameter;
      }
      set
      {
        _ = SetField(ref _rfcFeedbackModeParameter, value);
      }
    }

    /// <summary>
    /// True only while the provider exposes a linear-feedback-select parameter. Because this is
    /// computed, it is re-announced after every parameter refresh.
    /// </summary>
    public bool DeviceAxisTypeIsUserSelectable
    {
      get
      {
        return ParameterProvider?.LinearFeedbackSelectParameter != null;
      }
    }


    private string _interfaceHeading;

    public string InterfaceHeading
    {
      get
      {
        return _interfaceHeading;
      }
      set
      {
        _ = SetField(ref _interfaceHeading, value);
      }
    }

    private string _summaryText;

    public string SummaryText
    {
      get
      {
        return _summaryText;
      }
      set
      {
        _ = SetField(ref _summaryText, value);
      }
    }

    public override void OnApplyTemplate()
    {
      // Looks up the template part named "parameterTabControl"; if the template has none, the
      // field stays null and SetVisibility skips tab selection.
      _parameterTabControl = GetTemplateChild("parameterTabControl") as TabControl;
      base.OnApplyTemplate();
    }

    /// <summary>
    /// UnhookEvents and HookEvents are always called as a pair around a parameter refresh, so the
    /// value-change handler is attached at most once.
    /// </summary>
    private void UnhookEvents()
    {
      if (RFCFeedbackModeParameter?.BaseParameter != null)
      {
        RFCFeedbackModeParameter.BaseParameter.PropertyChanged -=
          RFCFeedbackModeParameter_PropertyChanged;
      }
    }

    private void HookEvents()
    {
      if (RFCFeedbackModeParameter?.BaseParameter != null)
      {
        RFCFeedbackModeParameter.BaseParameter.PropertyChanged +=
          RFCFeedbackModeParameter_PropertyChanged;
      }
    }

    private void UpdateEncoderTypeHelpId()
    {
      IParameter encParam = ParameterProvider?.EncoderTypeParameter?.BaseParameter;
      if (encParam == null)
      {
        return;
      }

      // Maps the numeric parameter value to its caption entry and strips spaces from the entry's
      // name. For example, an entry named "Ab Servo" yields "Pr-EncTypeAbServo". If no entry
      // matches, the previous identifier is kept.
      int typeValue = encParam.Value.AsInt;
      IEnum enumValue =
        encParam.MnemonicCaptionList.FirstOrDefault(m => m.Value == typeValue);

      if (enumValue != null)
      {
        this.EncoderTypeHelpIdentifier = "Pr-EncType" + enumValue.Name.Replace(" ", "");
      }
    }

    private void RFCFeedbackModeParameter_PropertyChanged(object sender,
                                                          PropertyChangedEventArgs e)
    {
      // Reacts only to changes of the parameter's Value, not to other property notifications.
      if (e.PropertyName.Equals("Value"))
      {
        OnInterfaceChanged();
      }
    }

    private void OnInterfaceChanged()
    {
      if (this._parameterProvider != null)
      {
        OnInterfaceChanged(this._parameterProvider.SelectedFeedbackSource);
      }
    }

    /// <summary>
    /// Full refresh after the model or encoder type changes. It reloads parameters, recomputes
    /// which tabs are shown, re-announces every error-detection checkbox and visibility, updates
    /// the help identifier, and raises CanBeLinear.
    /// </summary>
    private void RefreshParameters()
    {
      if (this._parameterProvider != null)
      {
        RefreshParameters(this._parameterProvider.SelectedFeedbackSource);
        SetVisibility();
        RaiseErrorDetectionValueChangedEvents();
        RaiseErrorDetectionVisibilityChangedEvents();
        UpdateEncoderTypeHelpId();
        OnPropertyChanged("CanBeLinear");
      }
    }

    private void RefreshParameters(FeedbackSource newSource)
    {
      // Unhooks from the current RFC feedback-mode parameter first, so the handler is detached
      // before that parameter reference is cleared.
      UnhookEvents();
      if (newSource != _parameterProvider?.SelectedFeedbackSource)
      {
        RFCFeedbackModeParameter = null;
      }

      _parameterProvider?.RefreshParameters();
      OnPropertyChanged("DeviceAxisTypeIsUserSelectable");
      HookEvents();
    }

    private void SetVisibility()
    {
      // A null or empty parameter list counts as no tab. SetVisibility is reached only when the
      // provider is non-null.
      ShowBasicTab = ParameterProvider.BasicParameters?.Any() ?? false;
      ShowAdvancedTab = ParameterProvider.AdvancedParameters?.Any() ?? false;
      RaiseErrorDetectionVisibilityChangedEvents();
      // ShowErrorDetectionTab is computed from the option visibilities and is not in the
      // visibility list raised above, so it is announced here.
      OnPropertyChanged("ShowErrorDetectionTab");

      if (_parameterTabControl != null)
      {
        // Selects the first visible tab, assuming the template orders the tabs basic, advanced,
        // then error detection at indices 0, 1 and 2. If none is visible, the current selection is
        // left unchanged.
        if (ShowBasicTab)
        {
          _parameterTabControl.SelectedIndex = 0;
        }
        else if (ShowAdvancedTab)
        {
          _parameterTabControl.SelectedIndex = 1;
        }
        else if (ShowErrorDetectionTab)
        {
          _parameterTabControl.SelectedIndex = 2;
        }
      }
    }

    /// <summary>
    /// Path taken when the RFC feedback-mode value changes. It refreshes the parameters and then
    /// re-raises the dependent properties before recomputing tab visibility.
    /// </summary>
    private void OnInterfaceChanged(FeedbackSource newSource)
    {
      RefreshParameters(newSource);
      RaiseErrorDetectionValueChangedEvents();
      OnPropertyChanged("RFCFeedbackModeParameter");
      OnPropertyChanged("DeviceAxisTypeIsUserSelectable");
      OnPropertyChanged("CanBeLinear");
      SetVisibility();
    }

    private IParameter ErrorDetectionParameter
    {
      get
      {
        return ParameterProvider?.ErrorDetectionParameter?.BaseParameter;
      }
    }

    public bool EnableWireBreakDetect
    {
      get
      {
        return GetBit(ErrorDetectionBits.EnableWireBreak);
      }
      set
      {
        SetBit(ErrorDetectionBits.EnableWireBreak, value);
      }
    }

    public Visibility WireBreakDetectVisibility
    {
      get
      {
        return OptionVisibility(WireBreakDetectTypes);
      }
    }

    public bool EnablePhaseErrorDetect
    {
      get
      {
        return GetBit(ErrorDetectionBits.EnablePhaseBreak);
      }
      set
      {
        SetBit(ErrorDetectionBits.EnablePhaseBreak, value);
      }
    }

    public Visibility PhaseErrorDetectVisibility
    {
      get
      {
        return OptionVisibility(PhaseErrorDetectTypes);
      }
    }

    public bool EnableSsiPowerSupplyAlarmBitMonitor
    {
      get
      {
        return GetBit(ErrorDetectionBits.EnableSsiPowerSupply);
      }
      set
      {
        SetBit(ErrorDetectionBits.EnableSsiPowerSupply, value);
      }
    }

    public Visibility SsiPowerSupplyAlarmBitMonitorVisibility
    {
      get
      {
        return OptionVisibility(SsiPowerSupplyAlarmBitMonitorTypes);
      }
    }

    public bool DisableTrips
    {
      get
      {
        return GetBit(ErrorDetectionBits.DisableTrips);
      }
      set
      {
        SetBit(ErrorDetectionBits.DisableTrips, value);
      }
    }

    public Visibility TripsVisibility
    {
      get
      {
        return OptionVisibility(TripsTypes);
      }
    }

    public bool DisableTrip7
    {
      get
      {
        return GetBit(ErrorDetectionBits.DisableTrip7);
      }
      set
      {
        SetBit(ErrorDetectionBits.DisableTrip7, value);
      }
    }

    public Visibility Trip7Visibility
    {
      get
      {
        return OptionVisibility(Trip7Types);
      }
    }

    public bool EnableScScCommutatorWireBreak
    {
      get
      {
        return GetBit(ErrorDetectionBits.EnableScScCommutatorWireBreak);
      }
      set
      {
        SetBit(ErrorDetectionBits.EnableScScCommutatorWireBreak, value);
      }
    }

    public Visibility ScScCommutatorWireBreakVisibility
    {
      get
      {
        return OptionVisibility(ScScCommutatorTypes);
      }
    }

    public bool EnableScScMarkerWireBreak
    {
      get
      {
        return GetBit(ErrorDetectionBits.EnableScScMarkerWireBreak);
      }
      set
      {
        SetBit(ErrorDetectionBits.EnableScScMarkerWireBreak, value);
      }
    }

    public Visibility ScScMarkerWireBreakVisibility
    {
      get
      {
        return OptionVisibility(ScScMarkerTypes);
      }
    }

    public bool EnableSensitiveResolverWireBreak
    {
      get
      {
        return GetBit(ErrorDetectionBits.EnableSensitiveResolverWireBreak);
      }
      set
      {
        SetBit(ErrorDetectionBits.EnableSensitiveResolverWireBreak, value);
      }
    }

    public Visibility SensitiveResolverWireBreakVisibility
    {
      get
      {
        return OptionVisibility(SensitiveResolverWireBreakTypes);
      }
    }

    /// <summary>
    /// Reads the error-detection parameter as a flag set. With no parameter it reports None, so
    /// every checkbox reads unchecked.
    /// </summary>
    private ErrorDetectionBits CurrentBitfield
    {
      get
      {
        IParameter errorDetParam = ErrorDetectionParameter;
        return errorDetParam == null
          ? ErrorDetectionBits.None
          : (ErrorDetectionBits)errorDetParam.Value.AsInt;
      }
    }

    /// <summary>
    /// A new list is built on each read, and each entry is evaluated against the current encoder
    /// type.
    /// </summary>
    public List<Visibility> AllErrorVisibilities
    {
      get
      {
        return new List<Visibility>
        {
          WireBreakDetectVisibility,
          PhaseErrorDetectVisibility,
          SsiPowerSupplyAlarmBitMonitorVisibility,
          TripsVisibility,
          Trip7Visibility,
          ScScCommutatorWireBreakVisibility,
          ScScMarkerWireBreakVisibility,
          SensitiveResolverWireBreakVisibility
        };
      }
    }

    public bool ShowErrorDetectionTab
    {
      get
      {
        // The error-detection tab is shown when at least one option is visible for the current
        // encoder.
        return AllErrorVisibilities?.Any(v => v == Visibility.Visible) ?? false;
      }
    }

    /// <summary>
    /// Bit positions inside the error-detection parameter's integer value. Each checkbox property
    /// owns exactly one of these bits.
    /// </summary>
    [Flags]
    internal enum ErrorDetectionBits
    {
      None = 0,
      EnableWireBreak = 1,
      EnablePhaseBreak = 2,
      EnableSsiPowerSupply = 4,
      DisableTrips = 8,
      DisableTrip7 = 16,
      EnableScScCommutatorWireBreak = 32,
      EnableScScMarkerWireBreak = 64,
      EnableSensitiveResolverWireBreak = 128
    }

    private bool GetBit(ErrorDetectionBits bit)
    {
      // HasFlag tests only the requested bit, so the other options' bits do not affect the result.
      return CurrentBitfield.HasFlag(bit);
    }

    private void SetBit(ErrorDetectionBits bit, bool value)
    {
      // Rebuilds the whole value from the current bits, changing only the requested one. For
      // example, with 5 (wire break plus SSI supply), setting EnablePhaseBreak gives 7 and
      // clearing EnableWireBreak gives 4.
      var newFlags = value ?
        CurrentBitfield | bit :
        CurrentBitfield & ~bit;

      // With no error-detection parameter, the write is dropped and the checkbox keeps reading
      // false.
      if (ErrorDetectionParameter != null)
      {
        ErrorDetectionParameter.Value = (PValue)(int)newFlags;
      }
    }

    /// <summary>
    /// Announces every checkbox, because one integer write can change any of them; called when the
    /// provider reports an error-detection change and after a refresh.
    /// </summary>
    private void RaiseErrorDetectionValueChangedEvents()
    {
      OnPropertyChanged("EnableWireBreakDetect");
      OnPropertyChanged("EnablePhaseErrorDetect");
      OnPropertyChanged("EnableSsiPowerSupplyAlarmBitMonitor");
      OnPropertyChanged("DisableTrips");
      OnPropertyChanged("DisableTrip7");
      OnPropertyChanged("EnableScScCommutatorWireBreak");
      OnPropertyChanged("EnableScScMarkerWireBreak");
      OnPropertyChanged("EnableSensitiveResolverWireBreak");
    }

    private void RaiseErrorDetectionVisibilityChangedEvents()
    {
      OnPropertyChanged("WireBreakDetectVisibility");
      OnPropertyChanged("PhaseErrorDetectVisibility");
      OnPropertyChanged("SsiPowerSupplyAlarmBitMonitorVisibility");
      OnPropertyChanged("TripsVisibility");
      OnPropertyChanged("Trip7Visibility");
      OnPropertyChanged("ScScCommutatorWireBreakVisibility");
      OnPropertyChanged("ScScMarkerWireBreakVisibility");
      OnPropertyChanged("SensitiveResolverWireBreakVisibility");
    }

    /// <summary>
    /// Every value defined by EncoderType, in declaration order.
    /// </summary>
    private static IEnumerable<EncoderType> AllEncoders
    {
      get
      {
        return System.Enum.GetValues(typeof(EncoderType)).Cast<EncoderType>();
      }
    }

    // The encoder types whose wire-break and phase-error detection can be switched are given nowhere: the
    // incremental (AB/FD/FR), SinCos and resolver types for wire break, the SinCos types for phase error (chosen).
    private static IEnumerable<EncoderType> WireBreakDetectTypes => new List<EncoderType>
    {
      EncoderType.Ab, EncoderType.Fd, EncoderType.Fr, EncoderType.AbServo, EncoderType.FdServo, EncoderType.FrServo,
      EncoderType.SinCos, EncoderType.Resolver
    };

    /// <summary>
    /// Encoder types that show the phase-error checkbox: plain SinCos and the SinCos-combined
    /// variants.
    /// </summary>
    private static IEnumerable<EncoderType> PhaseErrorDetectTypes => new List<EncoderType>
    {
      EncoderType.SinCos, EncoderType.ScHiper, EncoderType.ScEnDat, EncoderType.Scssi, EncoderType.ScServo, EncoderType.Scsc, EncoderType.ScBiSs
    };

    /// <summary>
    /// Encoder types that show the SSI power-supply alarm checkbox.
    /// </summary>
    private static IEnumerable<EncoderType> SsiPowerSupplyAlarmBitMonitorTypes
    {
      get
      {
        return new List<EncoderType>
        {
          EncoderType.Ssi,
          EncoderType.Scssi,
          EncoderType.SsiExtended
        };
      }
    }

    /// <summary>
    /// Empty, so OptionVisibility always returns Collapsed for the Trips checkbox.
    /// </summary>
    private static IEnumerable<EncoderType> TripsTypes
    {
      get
      {
        return new List<EncoderType>
        {
        };
      }
    }

    /// <summary>
    /// Empty, so the Trip7 checkbox is always collapsed as well.
    /// </summary>
    private static IEnumerable<EncoderType> Trip7Types
    {
      get
      {
        return new List<EncoderType>
        {
        };
      }
    }

    /// <summary>
    /// The commutator and marker wire-break options are shown only for Scsc.
    /// </summary>
    private static IEnumerable<EncoderType> ScScCommutatorTypes
    {
      get
      {
        return new List<EncoderType>
        {
          EncoderType.Scsc
        };
      }
    }

    private static IEnumerable<EncoderType> ScScMarkerTypes
    {
      get
      {
        return new List<EncoderType>
        {
          EncoderType.Scsc
        };
      }
    }

    /// <summary>
    /// The sensitive resolver wire-break option is shown only for Resolver.
    /// </summary>
    private static IEnumerable<EncoderType> SensitiveResolverWireBreakTypes
    {
      get
      {
        return new List<EncoderType>
        {
          EncoderType.Resolver
        };
      }
    }

    /// <summary>
    /// Turns the selected encoder's caption into Visible or Collapsed. A missing provider,
    /// parameter or caption gives Collapsed, and a null type list also gives Collapsed.
    /// </summary>
    private Visibility OptionVisibility(IEnumerable<EncoderType> compatibleTypes)
    {
      string selectedEncoderType =
        ParameterProvider?.EncoderTypeParameter?.BaseParameter?.MnemonicCaption;
      if (selectedEncoderType == null)
      {
        return Visibility.Collapsed;
      }

      return compatibleTypes?.Contains(GetEncoderType(selectedEncoderType)) == true
          ? Visibility.Visible
          : Visibility.Collapsed;
    }

    private static EncoderType GetEncoderType(string value)
    {
      // Matches the caption against each enum name or its description text, returning the first
      // match in declaration order.
      foreach (EncoderType type in System.Enum.GetValues(typeof(EncoderType)))
      {
        if (type.ToString() == value || type.GetDescription() == value)
        {
          return type;
        }
      }

      // Result for a caption that matches nothing: -1 cast to EncoderType.
      return (EncoderType)(-1);
    }

    #endregion Properties
    #region INotifyPropertyChanged implementation

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged(
      [CallerMemberName] string propertyName = null)
    {
      // With CallerMemberName, a setter that omits the argument raises the event under its own
      // property name.
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    protected bool SetField<T>(ref T field, T value,
                               [CallerMemberName] string propertyName = null)
    {
      // Equal values, judged by the default comparer (reference equality for most classes), return
      // false without raising an event, so redundant sets do not refresh bindings.
      if (EqualityComparer<T>.Default.Equals(field, value))
      {
        return false;
      }

      field = value;
      OnPropertyChanged(propertyName);
      return true;
    }

    #endregion INotifyPropertyChanged implementation
  }
}
