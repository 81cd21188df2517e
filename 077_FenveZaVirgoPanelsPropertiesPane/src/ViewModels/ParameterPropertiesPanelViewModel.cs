namespace FenveZa.Virgo.Panels.PropertiesPanel.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq.Expressions;
    using System.Windows.Data;
    using System.Windows.Input;
    using ActivityShell.Contracts.Application.Objects;
    using FenveZa.Common.Devices;
    using FenveZa.Common.Utils.MVVM.Commands;
    using FenveZa.Common.Utils.MVVM.ViewModels;
    using FenveZa.Parameters;
    using FenveZa.Services.Help;
    using FenveZa.Services.UI.Workspace;
    using FenveZa.UICommon.WPFUserControls.Converters;
    using FenveZa.Virgo.Common.DriveControls.Converters;
    using NLog;
    using Parameters.Values;

    [ExportPropertiesPanel]
    public class ParameterPropertiesPanelViewModel : ViewModelBase, IPropertiesPanel
    {
        /// <summary>
        /// Logger instance.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        [Import(AllowDefault = true)]
        private IHelpService _helpService;

        private IParameter _parameter;
        private bool _writeable;
        private readonly ParameterValueToSlotMenuParameterStringConverter
            _parameterValueToSlotMenuParameterStringConverter = new ParameterValueToSlotMenuParameterStringConverter();

        private readonly IValueConverter _parameterValueToAlphanumericParameterIdentifierConverter
            = new ParameterValueToAlphanumericParameterIdentifierConverter();

        private readonly ParameterValueToBinaryConverter _parameterValueToBinaryConverter
            = new ParameterValueToBinaryConverter();

        private readonly ParameterValueToMotorPolesStringConverter _parameterValueToMotorPolesStringConverter
            = new ParameterValueToMotorPolesStringConverter();

        private readonly ParameterValueToTimeConverter _parameterValueToTimeConverter
            = new ParameterValueToTimeConverter();

        private readonly Guid _guid = new Guid("{8AF3E64A-D1B7-475b-B415-4B6045ABF84F}");

        /// <summary>
        /// Constructs the parameters properties panel view model
        /// </summary>
        public ParameterPropertiesPanelViewModel()
        {
            SetValueToDefaultCommand = new DelegateCommand(DoSetValueToDefault, DoCanSetValueToDefault);
            Logger.Debug("Constructed");
        }

        #region IPropertiesPanel

        public string Category { get { throw new NotSupportedException(); } }

        public Guid Guid { get { return _guid; } }

        public string InternalName { get { return "ParametersPropertiesPanel"; } }

        public string Title { get { return "Parameter Properties"; } }

        public object Content { get { return this; } }

        public bool IsApplicableForObject(object obj)
        {
            var selection = obj as ISelection;
            if (selection != null)
            {
                obj = selection.SelectedObject;
            }

            var par = obj as IParameter;
            if (par != null)
            {
                Parameter = par;
                Writeable = selection == null
                    ? par.Writeable
                    : (selection.IsReadOnly == false && par.Writeable);
                return true;
            }
            return false;
        }

        public bool Validate()
        {
            return true;
        }

        public void Reset()
        {
            Parameter = null;
        }

        #endregion

        #region Properties

        public IParameter Parameter
        {
            get
            {
                return _parameter;
            }
            set
            {
                Logger.Debug("Par changed. Diff={0}", _parameter == value);
                if (_parameter != null)
                {
                    _parameter.PropertyChanged -= OnParameter_PropertyChanged;
                }
                _parameter = value;

                var helpAvailable = _helpService != null
                                    && _helpService.IsHelpAvailableForObject(_parameter);
                ShowParameterHelpCommand = new DelegateCommand(DoShowParameterHelp, () => helpAvailable);

                if (_parameter != null)
                {
                    _parameter.PropertyChanged += OnParameter_PropertyChanged;
                }
                RaiseAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Gets the current parameter value.
        /// </summary>
        public int SelectedParamIndex
        {
            get
            {
                return Parameter.GetValue().AsInt;
            }
        }

        #endregion

        #region Commands

        public ICommand SetValueToDefaultCommand { get; private set; }

        public ICommand ShowParameterHelpCommand { get; private set; }

        #endregion

        #region Public properties

        /// <summary>
        /// Get the keypad of the parameter. If there is no parameter present a default value is shown
        /// </summary>
        public string Keypad
        {
            get
            {
                if (_parameter == null)
                {
                    return Strings.SR.NoParameterCaption;
                }

                return _parameter.Keypad;
            }
            set
            {
                if (_parameter != null)
                {
                    _parameter.Keypad = value;
                }
            }
        }

        /// <summary>
        /// Get the caption of the parameter. If there is no parameter present a default value is shown
        /// </summary>
        public string Caption
        {
            get
            {
                if (_parameter == null)
                {
                    return Strings.SR.NoParameterCaption;
                }

                return _parameter.Caption;
            }
            set
            {
                if (_parameter != null)
                {
                    _parameter.Caption = value;
                }
            }
        }

        /// <summary>
        /// Gets the captions of the parameter's groups
        /// </summary>
        public IEnumerable<string> Groups
        {
            get
            {
                var list = new List<string>();
                if (_parameter != null)
                {
                    foreach (IGroup group in _parameter.Groups)
                    {
                        list.Add(group.Caption);
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// Returns the parameters help url. If no parameter is selected an empty string is returned
        /// </summary>
        public string HelpUrl
        {
            get
            {
                if (_parameter != null && !string.IsNullOrEmpty(_parameter.Help))
                {
                    return _parameter.Help;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the parameter's default value as a string. 
        /// </summary>
        public string DefaultAsString
        {
            get
            {
                if (Parameter == null)
                {
                    return string.Empty;
                }
                return GetPValueAsString(Parameter.Default);
            }
        }

        /// <summary>
        /// Gets the parameter's miniumum value as a string.
        /// </summary>
        public string MinimumAsString
        {
            get
            {
                if (Parameter == null)
                {
                    return string.Empty;
                }
                return GetPValueAsString(Parameter.Minimum);
            }
        }

        /// <summary>
        /// Gets a string representation of the current parameters maximum.
        /// </summary>
        public string MaximumAsString
        {
            get
            {
                if (Parameter == null)
                {
                    return string.Empty;
                }
                return GetPValueAsString(Parameter.Maximum);
            }
        }

        /// <summary>
        /// Gets/Sets whether this parameter is writeable in its current selection context.
        /// </summary>
        public bool Writeable
        {
            get
            {
                return _writeable;
            }
            set
            {
                _writeable = value;
                RaisePropertyChanged(() => Writeable);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the build is a debug build.
        /// </summary>
        public bool IsDebugBuild
        {
            get
            {
#if DEBUG
                return true;
#else
                return false;
#endif
            }
        }
        #endregion

        #region Private functions

        /// <summary>
        /// Returns the parameter values as a string formatted appropriately for the current parameters
        /// display format
        /// </summary>
        /// <param name="pvalue">The pvalue whose value is to be displayed.</param>
        /// <returns>The PValues value as a string</returns>
        private string GetPValueAsString(PValue pvalue)
        {
            switch ((ParameterDisplayFormat)Parameter.DisplayFormat)
            {
                case ParameterDisplayFormat.Binary:
                    return
                        _parameterValueToBinaryConverter.Convert(new object[2] { pvalue, Parameter.Maximum },
                                                                 null, null, CultureInfo.InvariantCulture) as
                        string;
                case ParameterDisplayFormat.SlotMenu:
                    return
                        _parameterValueToSlotMenuParameterStringConverter.Convert(pvalue, null, null,
                                                                                  CultureInfo.InvariantCulture) as
                        string;
                case ParameterDisplayFormat.AlphaNumeric:
                    return
                        _parameterValueToAlphanumericParameterIdentifierConverter.Convert(pvalue, null, null,
                                                                                          CultureInfo.InvariantCulture) as
                        string;
                case ParameterDisplayFormat.Time:
                    return
                        _parameterValueToTimeConverter.Convert(pvalue, typeof(string), null,
                                                               CultureInfo.InvariantCulture) as string;
                default:
                    if (Parameter.UnitId == 58)
                    {
                        return
                            _parameterValueToMotorPolesStringConverter.Convert(pvalue, null, null,
                                                                               CultureInfo.InvariantCulture) as string;
                    }
                    return pvalue.ToString();
            }
        }

        /// <summary>
        /// Method for handling any changes in the parameters properties.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnParameter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Default"))
            {
                RaisePropertyChanged(() => DefaultAsString);
            }

            if (e.PropertyName.Equals("Maximum"))
            {
                RaisePropertyChanged(() => MaximumAsString);
            }

            if (e.PropertyName.Equals("Minimum"))
            {
                RaisePropertyChanged(() => MinimumAsString);
            }

            if (e.PropertyName.Equals("Caption"))
            {
                RaisePropertyChanged(() => Caption);
            }

            if (e.PropertyName.Equals("Keypad"))
            {
                RaisePropertyChanged(() => Keypad);
            }
        }

        /// <summary>
        /// Method for handling the setting of the parameters value to its default
        /// </summary>
        private void DoSetValueToDefault()
        {
            if (Parameter != null)
            {
                Parameter.Value = Parameter.Default;
            }
        }

        private bool DoCanSetValueToDefault()
        {
            return Parameter != null && Writeable && Parameter.Writeable;
        }

        /// <summary>
        /// Asks the help service to open the help page for this parameter
        /// </summary>
        private void DoShowParameterHelp()
        {
            if (_helpService != null)
            {
                _helpService.ShowHelp(_parameter, false); 
            }
        }

        #endregion
    }
}
