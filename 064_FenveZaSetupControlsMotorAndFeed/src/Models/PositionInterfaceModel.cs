using FenveZa.Common;
using FenveZa.Common.Extensions;
using FenveZa.DeviceSupport.Mechanical;
using FenveZa.DeviceSupport.Mechanical.Feedback;
using FenveZa.DeviceSupport.Mechanical.Feedback.Custom;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Feedback;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using static FenveZa.Setup.Core;
using FenveZa.Setup.Controls.Devices;
using FenveZa.Setup.Controls.MotorAndFeedback.Parameters;
using FenveZa.Setup.Controls.MotorAndFeedback.PositionInterfaces;
using FenveZa.Setup.ViewModels;
using NLog;
using QuaneniaSoftware.Windows.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Models
{
    public class PositionInterfaceModel : PropertyChangedBase
    {
        #region Private Members

        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        internal static string MotorFeedbackSourceKey => "FbSource";

        internal static string AttachedInterfaceKey => "AttachedPositionInterface";

        #endregion

        #region Public Properties

        public ParameterList SummaryParameters { get; set; }

        public ParameterList AdvancedParameters { get; }

        public IParameter ErrorDetectionParameter { get; }

        public IParameter EncoderTypeParameter { get; }

        public IParameter LinearFeedbackSelectParameter { get; }

        public IParameter AutoConfigurationParameter { get; }

        public IParameter CommsBaudRateParameter { get; }

        public IDevice Device { get; }

        public FeedbackInterfaceManager Manager { get; }

        public FeedbackSource SourceEnum { get; }

        public PositionInterfaceLocation Location { get; }

        public EncoderType SelectedEncoderType { get; set; }

        public List<string> SummaryParameterNames { get; set; } = new List<string>();

        public List<string> AdvancedParameterNames { get; set; } = new List<string>();

        /// <summary>
        /// Evaluates whether this encoder is actively being used by the drive as the speed feedback.
        /// </summary>
        public bool IsSpeedFeedbackInterface => Manager?.SpeedFeedbackInterface == this;

        /// <summary>
        /// Indicates whether this interface is a linear encoder
        /// Also tells the interface to enable/disable linear-encoder-specific parameters
        /// </summary>
        public bool IsLinear
        {
            // A missing linear-select parameter reads as not linear.
            get => LinearFeedbackSelectParameter?.Value.AsBool ?? false;
            set
            {
                if (LinearFeedbackSelectParameter != null)
                {
                    LinearFeedbackSelectParameter.Value = (PValue)value;
                    // Linear mode changes which summary parameter names are chosen, so the lists
                    // are rebuilt after the value is written.
                    RefreshParameters();
                }                
                OnPropertyChanged(nameof(IsLinear));
            }
        }

        #endregion

        #region Constructor

        public PositionInterfaceModel(
                        IDevice                     device,
                        PositionInterfaceLocation   location,
                        FeedbackInterfaceManager    manager)
        {
            Device      = device;
            Location    = location;
            Manager     = manager;

            // Find the corresponding option menu of this interface
            if (location.IsDrive || GetOptionSetupMenu(device, location) != null)
            {
                // Maps slot and interface to the FeedbackSource value as 2*slot - 1 + interface,
                // e.g. slot 2 interface 1 gives 4. This relies on the enum being laid out in that
                // order.
                SourceEnum = (FeedbackSource) (location.SlotNumber + (location.SlotNumber - 1) + location.InterfaceNumber);
                SummaryParameters = new ParameterList(this, Device);
                AdvancedParameters = new ParameterList(this, Device);

                // Gather base parameters
                EncoderTypeParameter        = GetParameter(device, location, "DeviceType");
                LinearFeedbackSelectParameter = GetParameter(device, location, "LinearFeedback");
                AutoConfigurationParameter  = GetParameter(device, location, "AutoConfigSelect");
                ErrorDetectionParameter     = GetParameter(device, location, "ErrorDetectionLevel");
                CommsBaudRateParameter      = GetParameter(device, location, "CommsBaudRate");

            }
        }

        #endregion

        #region Public Methods        

        #region Parameters

        /// <summary>
        /// Checks all contained parameters against their defaults to identify whether any parameter values have changed
        /// </summary>
        public bool CheckParametersForUserEdit() => GetParameterSet().Any(parameter => parameter != null ? parameter.Default.FixedPointValue != parameter.Value.FixedPointValue : false);
        
        /// <summary>
        /// Gathers the set of contained parameters and sets each of them to their default value
        /// </summary>
        public void SetParameterSetToDefault()
        {
            foreach (IParameter parameter in GetParameterSet())
                if (parameter != null)
                    parameter.Value = parameter.Default;
        }

        public void ActivateInterface() => Manager?.SetSpeedFeedbackParameters(SourceEnum);

        private HashSet<IParameter> GetParameterSet()
        {
            // A HashSet collapses duplicates, so a parameter that is both a base parameter and in
            // the summary list is reset or checked only once. Null base parameters can enter the
            // set, which is why callers skip nulls.
            var set = new HashSet<IParameter>()
            {
                EncoderTypeParameter,
                AutoConfigurationParameter,
                CommsBaudRateParameter
            };

            // SummaryParameters is null when the constructor found no option menu, and is then
            // skipped.
            if (SummaryParameters != null)
                foreach (var p in SummaryParameters)
                    set.Add(p);

            return set;
        }

        private void ApplyPropertiesToParameterValues(ParameterListBundle parameterBundle, IEncoderMotorFeedback encoder)
        {
            if (parameterBundle.Parameters == null || parameterBundle.Names == null || encoder == null)
                return;

            /*
             * An InvalidOperationException has been observed here where the encoder object/DUT or the set of parameters has changed (due to being refreshed, etc.) 
             * This catch prevents the application from crashing and gracefully continues execution.
             */
            try
            {
                foreach (var param in parameterBundle.Parameters)
                {
                    // Obtain encoder property name from parameter name
                    string propertyName = parameterBundle.Names.FirstOrDefault(n => GetParameterName(n) == param.Name);

                    if (propertyName != null && EncoderParameterAssociation.Mapping.TryGetValue(propertyName, out string encoderPropertyName))
                        EncoderParameterAssociation.SetParameterValueFromProperty(encoder, encoderPropertyName, param);
                }
            }
            catch (InvalidOperationException)
            {
                // The exception is swallowed, so some parameters may be written and others not.
                Log.Error("Parameter bundle was refreshed while applying property values to parameter values!");
            }
        }

        private void ApplyParameterValuesToProperties(ParameterListBundle parameterBundle, EncoderMotorFeedback encoder)
        {
            if (parameterBundle.Parameters == null || parameterBundle.Names == null || encoder == null)
                return;

            // Populate properties of new Custom Encoder Device with Compatible Parameter Values
            foreach (var param in parameterBundle.Parameters)
            {
                if (param == null)
                    continue;

                // Obtain encoder property name from parameter name
                string propertyName = parameterBundle.Names.FirstOrDefault(n => GetParameterName(n) == param.Name);

                // Perform default mapping from parameter to encoder property
                bool successfulDirectMap = EncoderParameterAssociation.SetPropertyValueFromParameter(encoder, propertyName, param);

                // If the mapping was not successful, backup on specialized mapping for certain parameters
                if (!successfulDirectMap)
                {
                    // If this parameter represents the encoder type, change the parameter value to encoder enum and update property manually
                    if (propertyName == "DeviceType")
                    {
                        // The encoder type is stored as an index into the parameter's mnemonic
                        // list, so it is translated through that list before the enum can be
                        // checked.
                        var encoderTypeEnumList = new EncoderTypeAlias(param.MnemonicCaptionList);
                        EncoderType encoderType = encoderTypeEnumList.IndexToType(param.Value.AsLong);

                        // IndexToType can return a value outside EncoderType; such a value is
                        // rejected rather than assigned.
                        if (System.Enum.IsDefined(typeof(EncoderType), encoderType))
                            encoder.EncoderType = encoderType;
                        else
                            Log.Error($"Failed to write property (EncoderType) on backup write");
                    }

                    // Log error if parameter mapping fails in this method
                    else
                        Log.Error($"Failed to write property ({propertyName}) when creating a new custom encoder device");
                }
            }
        }

        private ParameterListBundle GetAdditionalParameters()
        {
            // The parameter list and the name list must stay index-aligned. Nulls are removed from
            // both at the same index, iterating backwards so removals don't shift the entries
            // still to be checked.
            var additionalParameters = new List<IParameter>()
                {
                    EncoderTypeParameter,
                    LinearFeedbackSelectParameter,
                    ErrorDetectionParameter
                };

            var additionalParamNames = new List<string>()
            {
                "DeviceType",
                "LinearFeedback",
                "ErrorDetectionLevel"
            };

            // Remove any parameters that were not found (these are only parameters that must be examined at the earliest stage of interface setup)
            for (var i = additionalParameters.Count - 1; i >= 0; --i)
            {
                if (additionalParameters[i] == null)
                {
                    additionalParameters.RemoveAt(i);
                    additionalParamNames.RemoveAt(i);
                }
            }

            var paramList = new ParameterList(this, Device);
            paramList.AddRange(additionalParameters);

            return new ParameterListBundle(paramList, additionalParamNames);            
        }

        #endregion

        #region Setup and Submission

        public void SubmitSettingsFromEncoderDevice(IEncoderMotorFeedback encDevice)
        {
            // Set selected encoder type
            encDevice?.SetDevice(Device, Location.InterfaceNumber);
            // The encoder type, linear select and error detection parameters are written first
            // because they decide which further parameters apply. The summary and advanced lists
            // follow.
            ApplyPropertiesToParameterValues(GetAdditionalParameters(), encDevice);
            EncoderParameterAssociation.SetParameterValueFromProperty(encDevice, "AutoConfiguration", AutoConfigurationParameter);       

            // Populate properties of new device with parameter values previously pulled from Motor         
            ApplyPropertiesToParameterValues(new ParameterListBundle(SummaryParameters, SummaryParameterNames), encDevice);
            ApplyPropertiesToParameterValues(new ParameterListBundle(AdvancedParameters, AdvancedParameterNames), encDevice);
        }

        public CustomEncoderMotorFeedback BuildCustomEncoderDevice(string customDeviceName, string assocMotorUid)
        {
            // A missing EncoderTypeParameter or an unrecognised encoder caption produces no
            // custom device.
            if (GetEncoderType(EncoderTypeParameter?.MnemonicCaption) == EncoderType.Unsupported)
                return null;

            var encDevice = (CustomEncoderMotorFeedback) new MechanicalDeviceBuilder(MechanicalDeviceType.PositionFeedback, true)
            {
                Manufacturer = customDeviceName,
                Model        = Guid.NewGuid().ToString()
            }.Build(null);

            //Set Device and interface number so that the property that returns encoder position parameter port is correct.
            if (encDevice != null)
            {                
                encDevice.SetDevice(Device, Location.InterfaceNumber);

                ApplyParameterValuesToProperties(GetAdditionalParameters(), encDevice);
                ApplyParameterValuesToProperties(new ParameterListBundle(SummaryParameters, SummaryParameterNames), encDevice);
                ApplyParameterValuesToProperties(new ParameterListBundle(AdvancedParameters, AdvancedParameterNames), encDevice); 
                
                encDevice.AssociatedMechanicalDevices.Add(assocMotorUid);
            }

            return encDevice;
        }

        #endregion

        #region Parameter Refresh

        private void DetermineParameterNames()
        {
            // Determine which parameters should be enabled at the current time
            SummaryParameterNames   = EncoderParameterAssociation.GetBasicParameterNamesForEncoder(SelectedEncoderType, IsLinear);
            AdvancedParameterNames  = EncoderParameterAssociation.GetAdvancedParameterNamesForEncoder(SelectedEncoderType);
        }

        public void PopulateParameterLists()
        {
            PopulateParameterList(SummaryParameters, SummaryParameterNames);
            PopulateParameterList(AdvancedParameters, AdvancedParameterNames);
        }

        /// <summary>
        /// Re-obtains sets of visible parameters and populates each parameter list contained within this position interface model
        /// </summary>
        public void RefreshParameters()
        {
            // The encoder type is read from the caption text, so it resolves to Unsupported when
            // the parameter is missing.
            SelectedEncoderType = GetEncoderType(EncoderTypeParameter?.MnemonicCaption);
            DetermineParameterNames();
            PopulateParameterLists();
        }

        private void PopulateParameterList(ParameterList list, List<string> parameterNames)
        {
            // Clears the list before monitoring is turned on and the list is refilled, so names
            // that no longer apply are dropped. Names with no matching parameter are skipped
            // silently.
            list.Clear();
            list.Monitoring = true;

            // Populate list with specified parameter names
            foreach (var name in parameterNames)
            {
                IParameter parameter = GetParameter(Device, Location, name);

                if (parameter != null)
                    list.Add(parameter);
            }
        }        

        private static EncoderType GetEncoderType(string value)
        {
            foreach (EncoderType encType in System.Enum.GetValues(typeof(EncoderType)))
            {
                // Matches either the enum name or its description attribute; the first match in
                // declaration order wins.
                if (encType.ToString() == value || encType.GetDescription() == value)
                    return encType;
            }

            return EncoderType.Unsupported;
        }

        #endregion

        #region Utilities

        private static IMenu GetOptionSetupMenu(IDevice option, PositionInterfaceLocation location)
        {
            IDevice drive = DeviceControlsHelper.GetOptionParentDrive(option);

            if (drive != null)
            {
                // Where InterfaceNumber is 1, the menu index is Slot number + 14 (i.e. for Slot1P1; 1 + 14 = 15)
                int menuIndex = option.SlotNumber + (location.InterfaceNumber == 1 ? 14 : 24);

                // Take special case when dealing with the module in slot 4
                if (option.SlotNumber == 4)
                    menuIndex = 24;

                return drive.Menu(menuIndex);
            }

            return null;
        }

        private static IParameter GetParameter(IDevice device, PositionInterfaceLocation location, string name)
        {
            // Null or empty names give null, so a missing name is treated the same as a missing
            // parameter.
            if (device == null || name == null || name.Length == 0)
                return null;
                        
            // Transpose parameter name with relation to interface number
            string parameterName = GetParameterName(device, location, name);

            if (location.IsDrive)
            {
                // If device is drive, obtain parameters from device directly                
                return device.Parameter(parameterName);
            }

            // If device is option, obtain parameters from Option Menu
            // Performing RobustParameter query here is not an option; slot-2-SM_Encoder V>=2.01 must still be supported and is missing certain parameters, which then causes RobustParameter query to throw exceptions
            IMenu menu = GetOptionSetupMenu(device, location);

            if (menu != null)
                return menu.Parameter(parameterName);

            Log.Error($"Unable to find option menu, module {device.Classifier.DeviceName} in slot {device.SlotNumber} is incompatible");
            return null;
        }

        private static string GetParameterName(IDevice device, PositionInterfaceLocation location, string name)
        {
            // Returns an empty string rather than null, so name comparisons never match on bad
            // input.
            if (device == null || name == null || name.Length == 0)
                return "";

            // Transpose parameter name with relation to interface number
            if (Products.Is(device.Classifier, 65641) == false)
                return $"P{location.InterfaceNumber}{name}";

            return name;
        }

        public string GetParameterName(string name) => GetParameterName(Device, Location, name);

        #endregion

        #region Requery

        public void Requery()
        {
            // Speed-feedback status depends on the manager, so this only notifies bindings to
            // re-read it.
            OnPropertyChanged(nameof(IsSpeedFeedbackInterface));
        }

        #endregion

        #endregion

        /// <summary>
        /// Pairs a parameter list with the names it was built from, so parameters can be mapped
        /// back to encoder properties.
        /// </summary>
        private struct ParameterListBundle
        {
            public ParameterList Parameters { get; }

            public List<string> Names { get; }

            public ParameterListBundle(ParameterList parameters, List<string> names)
            {
                Parameters = parameters;
                Names = names;
            }
        }
    }
}
