/*
 * Abstract view model that holds one motor's drive parameters in summary, advanced and autotuned
 * groups inside GroupedParameters. PopulateParametersList fills those groups from the motor's
 * entry parameters and from an autotune search of the parameter source, and the group getters only
 * read what it stored. ValidateMotorParameters reports and then clamps out-of-range values, and
 * CreateNewCustomMotorForCurrentDrive turns the current values into a custom motor. Subclasses
 * supply the type, titles and SummaryParameterNames, which must be set before population because
 * they decide each parameter's group and the summary order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using FenveZa.DeviceSelectionControls.ViewModels;
using FenveZa.DeviceSupport.Mechanical;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Motors;
using FenveZa.Mechanical.Motors.Custom;
using FenveZa.MotorSetup.Strings;
using FenveZa.MotorSetup.Parameters;
using FenveZa.Parameters;
using NLog;
using FenveZa.Devices;

namespace FenveZa.MotorSetup.MotorParametersModels
{
    public abstract class MotorParametersModel : BindableBase
    {
        #region Constructors
        protected MotorParametersModel(IDevice device, IDeviceParameterAccessor source)
        {
            this._device = device;
            _parameterSource = source;
        }
        #endregion

        public abstract MechanicalDeviceType MotorType { get; }

        public abstract String Title { get; }

        public abstract String MotorsTitle { get; }

        /// <summary>
        /// These names pick which values go into the generated default model name.
        /// </summary>
        protected virtual string[] CoreMotorParameterNames { get; } = new[]
        { "RatedVoltage", "RatedCurrent", "NumberOfMotorPoles", "RatedFrequency" };

        /// <summary>
        /// Keys are the three group constants. A group is present only when PopulateParametersList
        /// found at least one parameter for it.
        /// </summary>
        public IDictionary<string, IEnumerable<IParameter>> GroupedParameters { get; } = new Dictionary<string, IEnumerable<IParameter>>();

        public void RefreshParameterSource()
        {
            // This does something only when the source's Parameters is a sequence of
            // ICachedParameter; otherwise nothing is refreshed.
            var cSource = _parameterSource?.Parameters as IEnumerable<ICachedParameter>;
            if (cSource != null)
            {
                foreach (var cp in cSource)
                {
                    cp.Refresh();
                }
            }
        }

        #region TabIndex states
        /// <summary>
        /// PopulateParametersList sets this back to 0 each time it rebuilds the groups.
        /// </summary>
        public int SelectedTabIndex
        {
            get
            {
                return _selectedTabIndex;
            }
            set
            {
                _selectedTabIndex = value;
                RaisePropertyChanged("SelectedTabIndex");
            }
        }
        #endregion

        #region Parameters

        /// <summary>
        /// When this is null, every entry parameter is placed in the advanced group.
        /// </summary>
        protected virtual IList<string> SummaryParameterNames { get; set; }

        public IEnumerable<IParameter> MotorParameters
        {
            get
            {
                // Joins summary parameters and advanced parameters.
                IEnumerable<IParameter> summaryParameters;
                GroupedParameters.TryGetValue(group_SummaryParameters, out summaryParameters);
                IEnumerable<IParameter> advancedParameters;
                GroupedParameters.TryGetValue(group_AdvancedParameters, out advancedParameters);
                // The summary group comes before the advanced group; autotuned parameters are left
                // out. With neither group present, the result is an empty sequence rather than
                // null.
                return (summaryParameters ?? Enumerable.Empty<IParameter>()).Concat(advancedParameters ?? Enumerable.Empty<IParameter>()); 
            }
        }

        public IEnumerable<IParameter> MotorAndAutotuneParameters
        {
            get
            {
                // The result stays null when there is no autotuned group, so callers fall back to
                // MotorParameters.
                IList<IParameter> motorAutotuneParameters = null;

                // Remove any autotuned parameters that are already defined as motor parameters.
                IEnumerable<IParameter> autotunedParameters;
                GroupedParameters.TryGetValue(group_AutotunedParameters, out autotunedParameters);
                if (autotunedParameters != null)
                {
                    motorAutotuneParameters = MotorParameters.ToList();
                    foreach (IParameter autotunedParameter in autotunedParameters)
                    {
                        // Matching is by Name, and the motor parameter wins. Example: motor
                        // parameters {A, B} and autotuned {B, C} give A, B, C.
                        if (motorAutotuneParameters.FirstOrDefault(par => par.Name == autotunedParameter.Name) == null)
                        {
                            motorAutotuneParameters.Add(autotunedParameter);
                        }
                    }
                }

                return motorAutotuneParameters;
            }
        }

        public IEnumerable<IParameter> SummaryParameters
        {
            get
            {
                IEnumerable<IParameter> summaryParameters = null;

                // Returns null, not an empty sequence, when the summary group is absent.
                if (GroupedParameters.ContainsKey(group_SummaryParameters))
                {
                    GroupedParameters.TryGetValue(group_SummaryParameters, out summaryParameters);
                }

                return summaryParameters;
            }
        }

        public IEnumerable<IParameter> AdvancedParameters
        {
            get
            {
                List<IParameter> advancedParameters = null;

                if (GroupedParameters.ContainsKey(group_AdvancedParameters))
                {
                    IEnumerable<IParameter> advancedParametersList;
                    GroupedParameters.TryGetValue(group_AdvancedParameters, out advancedParametersList);

                    var autoTunedParameters = AutotunedParameters;

                    foreach (IParameter advancedParameter in advancedParametersList)
                    {
                        // Advanced parameters that share a name with an autotuned one are hidden
                        // here. Example: advanced {A, B} with autotuned {B} gives [A].
                        if (autoTunedParameters == null
                            || autoTunedParameters.FirstOrDefault(par => par != null && par.Name == advancedParameter.Name) == null)
                        {
                            if (advancedParameters == null)
                            {
                                advancedParameters = new List<IParameter>();
                            }

                            advancedParameters.Add(advancedParameter);
                        }
                    }
                }

                // Returns null when the group is absent or every entry was filtered out.
                return advancedParameters;
            }
        }

        public IEnumerable<IParameter> AutotunedParameters
        {
            get
            {
                IEnumerable<IParameter> autotunedParameters;
                if (GroupedParameters.TryGetValue(group_AutotunedParameters, out autotunedParameters))
                {
                    return autotunedParameters;
                }

                // Returns null when there is no autotuned group.
                return null;
            }
        }

        public bool OutOfRangeParameters
        {
            get
            {
                bool outOfRange = false;

                // Reading this getter rebuilds _outOfRangeNames as a comma-separated list of
                // captions, which OutOfRangeDescription depends on. The description is only
                // current after this getter has been read.
                _outOfRangeNames = "";

                foreach (IParameter parameter in MotorParameters)
                {
                    if (parameter.Value > parameter.Maximum || parameter.Value < parameter.Minimum)
                    {
                        outOfRange = true;

                        if (String.IsNullOrEmpty(_outOfRangeNames))
                        {
                            _outOfRangeNames = parameter.Caption;
                        }
                        else
                        {
                            _outOfRangeNames += ", " + parameter.Caption;
                        }
                        
                    }
                }

                return outOfRange;
            }
        }

        public String OutOfRangeDescription
        {
            get
            {
                // The field is null until OutOfRangeParameters has been read once.
                if (_outOfRangeNames != null)
                {
                    // A comma means more than one caption, so the plural wording is used.
                    if (_outOfRangeNames.Contains(","))
                    {
                        return String.Format(SR.OutOfRangeParameters, _outOfRangeNames, SR.Plaural);
                    }

                    // Count here counts the characters of the caption text.
                    if (_outOfRangeNames.Count() > 1) 
                    { 
                        return String.Format(SR.OutOfRangeParameters, _outOfRangeNames, SR.Singular); 
                    }
                }
                return String.Empty;
            }
        }

        /// <summary>
        /// Clamps each summary and advanced value into [Minimum, Maximum] by writing through the
        /// parameter's Value setter. Autotuned-only parameters are not touched.
        /// </summary>
        private void ClipParameters()
        {
            foreach (IParameter parameter in this.MotorParameters)
            {
                if (parameter.Value > parameter.Maximum)
                {
                    parameter.Value = parameter.Maximum;
                }
                if (parameter.Value < parameter.Minimum)
                {
                    parameter.Value = parameter.Minimum;
                }
            }
        }
        #endregion

        public void ValidateMotorParameters()
        {
            // The out-of-range notifications are raised before clamping. Listeners that read these
            // properties while the event is raised see the unclamped values; a read after
            // ClipParameters would find nothing out of range.
            RaisePropertyChanged("OutOfRangeParameters");
            RaisePropertyChanged("OutOfRangeDescription");
            ClipParameters();

            //Add in to make sure gets updated when a new motor is selected.
            RaisePropertyChanged("SummaryParameters");
            RaisePropertyChanged("AdvancedParameters");
            RaisePropertyChanged("AutotunedParameters");
        }

        /// <summary>
        /// Writes the parameter values from the motor to determine motor values
        /// </summary>
        /// <param name="motor">the motor</param>
        public void SetParameterValuesFromMotor(IMotor motor)
        {
            if (null != motor)
            {
                // A null motor writes nothing but still sets ReloadedParameters.
                motor.ApplyToSource(_parameterSource);
            }
            ReloadedParameters = true;
        }

        public bool ReloadedParameters
        {
            get
            {
                return _reloadParameters;
            }
            set
            {
                // Setting the same value again raises no event, so a second reload while this is
                // still true goes unnoticed by listeners.
                if (_reloadParameters != value)
                {
                    _reloadParameters = value;
                    RaisePropertyChanged("ReloadedParameters");
                }
            }
        }

        /// <summary>
        /// Create a new motor with the parameter values supplied in the parameter list
        /// </summary>
        /// <param name="manufacturerName">Manufacturer name</param>
        /// <param name="modelName">Model name</param>
        /// <param name="includeAutotunedParameters">whether or not to include autotune parameters</param>
        public virtual IMotor CreateNewCustomMotorForCurrentDrive(String manufacturerName, String modelName, bool includeAutotunedParameters)
        {
            var builder = new MechanicalDeviceBuilder(MotorType, true);
            // A null model name is replaced by one built from the current values, and a null
            // manufacturer by an empty string.
            builder.Model = modelName ?? GenerateDefaultModelNameFromParameterValues();
            builder.Manufacturer = manufacturerName ?? string.Empty;

            if (includeAutotunedParameters)
            {
                // MotorAndAutotuneParameters is null when there is no autotuned group, so the
                // plain motor parameters are used then.
                foreach (IParameter parameter in MotorAndAutotuneParameters ?? MotorParameters)
                {
                    // Items are keyed by parameter name, and the first occurrence wins. Values are
                    // stored as invariant-culture decimal strings.
                    if (!builder.Items.ContainsKey(parameter.Name))
                    {
                        var mdi = MechanicalDeviceItem.CreateParameterItem(parameter.Name, parameter.Name, parameter.Value.AsDecimal.ToString(CultureInfo.InvariantCulture));
                        builder.Items.Add(mdi.ParameterName, mdi);
                    }
                }
            }
            else
            {
                foreach (IParameter parameter in MotorParameters)
                {
                    if (!builder.Items.ContainsKey(parameter.Name))
                    {
                        var mdi = MechanicalDeviceItem.CreateParameterItem(parameter.Name, parameter.Name, parameter.Value.AsDecimal.ToString(CultureInfo.InvariantCulture));
                        builder.Items.Add(mdi.ParameterName, mdi);
                    }
                }
            }

            ICustomMotor motor = null;
            if (_parameterSource != null)
            {
                // A failed Build or a failed cast to ICustomMotor is logged as a warning and gives
                // null, as does a missing parameter source.
                try
                {
                    // This adds any missing mandatory parameters to the motor object.
                    motor = (ICustomMotor)builder.Build(_parameterSource);
                }
                catch (Exception ex)
                {
                    Log.Warn(ex, "Database builder exception");
                    motor = null;
                }
                if (motor != null)
                {
                    // Series is set only on a successfully built motor.
                    motor.Series = Strings.SR.Custom;
                }
            }

            return motor;
        }

        public virtual string GenerateDefaultModelNameFromParameterValues()
        {
            // Starts with Title and appends each core parameter in MotorParameters order (summary
            // then advanced), not in the order of CoreMotorParameterNames. Each unit symbol is
            // appended directly after its value.
            var textbf = new StringBuilder(Title);
            foreach (var param in MotorParameters
                                    .Where(mp => CoreMotorParameterNames.Contains(mp.Name)))
            {
                var value = param.Mnemonic ? param.MnemonicCaption : param.Value.ToString(param);
                // A non-mnemonic pole value is doubled before it is written, so a stored 3 appears
                // as 6.
                if (param.Name == "NumberOfMotorPoles" && !param.Mnemonic)
                {
                    value = (param.Value.AsInt * 2).ToString();
                }
                textbf.Append(" " + value + param.UnitSymbol);
            }

            return textbf.ToString();
        }

        public void PopulateParametersList(IMotor motor = null)
        {
            if (motor == null)
            {
                // With no motor given, a custom motor is built from the current values. If that
                // fails, the method returns early and leaves the existing groups untouched.
                motor = CreateNewCustomMotorForCurrentDrive("", "", false);
                if (motor == null)
                {
                    return;
                }
            }
            var factory = new ParameterFactory(_parameterSource);
            

            if (motor != null)
            {
                // The device is attached before GetEntryParameters is called.
                motor.SetDevice(_device);
            }

            List<IParameter> motorParameters = motor?.GetEntryParameters(_parameterSource)?.ToList();
            // The autotuned group comes from the source's own search, independent of the motor.
            var autotuneParameters = _parameterSource.ParameterSearch("Group==AutotunedParameters");

            // Clearing is required because Dictionary.Add below throws on a key that already
            // exists.
            GroupedParameters.Clear();

            // Build motor parameter list.
            if (motorParameters != null)
            {
                var summaryParameters = new List<IParameter>();
                var advancedParameters = new List<IParameter>();
                foreach (var parameter in motorParameters)
                {
                    if (SummaryParameterNames != null && SummaryParameterNames.Contains(parameter.Name))
                    {
                        // Only the name of each entry parameter is used; the stored parameter is a
                        // fresh one from the factory over the same source.
                        var newParameter = factory.CreateParameter(parameter.Name, "");
                        summaryParameters.Add(newParameter);
                    }
                    else
                    {
                        var newParameter = factory.CreateParameter(parameter.Name, "");
                        advancedParameters.Add(newParameter);
                    }
                }
                if (summaryParameters.Count > 0)
                {
                    var orderedSummaryParameters = new List<IParameter>();

                    // Reorders the summary group into SummaryParameterNames order; a name with no
                    // match is skipped. Example: names [Current, Voltage] with found [Voltage,
                    // Current] gives [Current, Voltage].
                    foreach (var name in SummaryParameterNames)
                    {
                        var summaryParameter = summaryParameters.FirstOrDefault(x => x.Name == name);
                        if (summaryParameter != null)
                        {
                            orderedSummaryParameters.Add(summaryParameter);
                        }
                    }

                    GroupedParameters.Add(group_SummaryParameters, orderedSummaryParameters);
                }
                // Empty groups are not added, which is why the getters return null for them.
                if (advancedParameters.Count > 0)
                {
                    GroupedParameters.Add(group_AdvancedParameters, advancedParameters);
                }
            }

            // Build autotune parameter list.
            if (autotuneParameters != null)
            {
                var tmpAutotuneParameters = new List<IParameter>();
                foreach (var autotuneParameter in autotuneParameters)
                {
                    var newParameter = factory.CreateParameter(autotuneParameter.Name, "");
                    tmpAutotuneParameters.Add(newParameter);
                }
                if (tmpAutotuneParameters.Count > 0)
                {
                    GroupedParameters.Add(group_AutotunedParameters, tmpAutotuneParameters);
                }
            }

            // Resets the tab selection so the view shows the first tab after a rebuild.
            SelectedTabIndex = 0;

            RaisePropertyChanged("SummaryParameters");
            RaisePropertyChanged("AdvancedParameters");
            RaisePropertyChanged("AutotunedParameters");
        }

        static readonly NLog.Logger Log = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// These keys name the groups in GroupedParameters and must stay distinct.
        /// </summary>
        private const string group_SummaryParameters = "SummaryParameters";
        private const string group_AdvancedParameters = "AdvancedParameters";
        private const string group_AutotunedParameters = "AutotunedParameters";

        private readonly IDeviceParameterAccessor _parameterSource;
        private readonly IDevice _device;
        private bool _reloadParameters = false;
        private String _outOfRangeNames;
        private int _selectedTabIndex;
    }
}
