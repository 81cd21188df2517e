/*
 * Extension methods on IDevice that snapshot and restore a fixed set of drive parameters around
 * scope test moves, prepare the drive to take those moves, and answer simple mode and feature
 * questions. AutoCaptureParameterValues returns a dictionary keyed by parameter name, which
 * RestoreCapturedParameterValues later writes back, so capture must run before restore. Both read
 * and write in batches of ten through ICommsValueProvider when the device has one, and otherwise
 * fall back to one parameter at a time. PrepareDriveForTestMoves obtains the drive proxy,
 * overrides the control word, calls DisableAmc, may write one more parameter, and then resets the
 * device.
 */
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using static FenveZa.Setup.Core;
using FenveZa.Setup.Services.Devices.Proxies;
using NLog;
using System;
using System.Collections.Generic;

namespace FenveZa.Setup.Controls.Scope
{
    public static class DeviceEx
    {
        private static readonly NLog.ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Macro ids looked up with device.Parameter(string); a macro that does not resolve makes
        /// the related check return false.
        /// </summary>
        private const string FeedbackModeMacro = "RfcFbckMode";
        private const string SpeedControllerSetupMacro = "SpeedCtlSetupMethod";

        /// <summary>
        /// Resolves the drive proxy through DeviceServices and logs an error when there is none;
        /// the null is still returned, so callers must check it.
        /// </summary>
        internal static IDriveProxy DriveProxy(this FenveZa.Devices.IDevice device)
        {
            IDriveProxy dp = FenveZa.Setup.Core.DeviceServices.GetDeviceProxy<IDriveProxy>(device);
            if (dp == null)
                Logger.Error($"Unable to get drive proxy for {device?.Classifier}");
            return dp;
        }

        /// <summary>
        /// Checks whether the AMC is enabled
        /// </summary>
        /// <param name="device">The device</param>
        public static bool IsAmcEnabled(this FenveZa.Devices.IDevice device)
        {
            // Returns true only when the (31, 1) parameter exists and reads exactly 1; a device
            // without it counts as not enabled.
            IParameter amcMacroParameter = device.Parameter(31, 1);
            return amcMacroParameter != null && amcMacroParameter.GetValue() == 1;
        }

        /// <summary>
        /// Disable the AMC
        /// </summary>
        /// <param name="device">The device</param>
        public static bool DisableAmc(this FenveZa.Devices.IDevice device)
        {
            IParameter amcMacroParameter = device.Parameter(31, 1);
            // A device without the (31, 1) parameter counts as success, so
            // PrepareDriveForTestMoves can continue on it; otherwise success requires SetValue to
            // return ValueStatus.Success.
            return amcMacroParameter == null || amcMacroParameter.SetValue(false) == ValueStatus.Success;
        }

        /// <summary>
        /// Pairs each returned value with the parameter at the same position and keys it by that
        /// parameter's Name. If the batch comes back null or with a different count, the whole
        /// batch is dropped because positions can no longer be matched. A name already in the
        /// dictionary makes Add throw.
        /// </summary>
        private static void AddToValues(List<IParameter> parameters, ValueList values, Dictionary<string, PValue> toValues)
        {
            if (values != null && values.Count == parameters.Count)
            {
                int index = 0;
                foreach (PValue p in values)
                {
                    toValues.Add(parameters[index].Name, p.Value);
                    index++;
                }
            }
        }

        /// <summary>
        /// Capture the values of the controlword, reference and presets as set by the user or waveform
        /// </summary>
        public static IDictionary<string, PValue> AutoCaptureParameterValues(this FenveZa.Devices.IDevice device, string[] additional = null)
        {
            Dictionary<string, PValue> captureValues = new Dictionary<string, PValue>();
            // Copies the static macro list so the extra ids can be appended without touching the
            // shared array.
            List<string> parametersToCapture = new List<string>(AutoCaptureParameterMacros);
            if (additional != null)
                parametersToCapture.AddRange(additional);
            bool bulkRead = false;
            ICommsValueProvider commsVP = device.ValueProvider as ICommsValueProvider;
            if (commsVP != null)
            {
                List<ParameterNumber> numbers = new List<ParameterNumber>();
                List<IParameter> parameters = new List<IParameter>();
                foreach (string macroId in parametersToCapture)
                {
                    IParameter parameter = device.Parameter(macroId);
                    if (parameter != null)
                    {
                        ParameterNumber pn = new ParameterNumber(parameter);
                        parameters.Add(parameter);
                        numbers.Add(pn);
                        // Sends each full batch of ten. With all 22 default macros resolving and
                        // no extras, this gives batches of 10 and 10, and the last 2 are read
                        // after the loop.
                        if (parameters.Count == 10)
                        {
                            ValueList values = commsVP.GetValues(numbers);
                            AddToValues(parameters, values, captureValues);
                            // Clearing both lists keeps parameters and numbers aligned from index
                            // 0 for the next batch, which AddToValues depends on.
                            parameters.Clear();
                            numbers.Clear();
                        }
                    }
                }
                if (parameters.Count > 0)
                {
                    ValueList values = commsVP.GetValues(numbers);
                    AddToValues(parameters, values, captureValues);
                }
                // Set even when a batch returned nothing, so values lost in a batch are not
                // retried through the per-parameter path.
                bulkRead = true;
            }

            if (!bulkRead)
            {
                // Used only without a comms value provider; each resolved parameter is read on its
                // own.
                foreach (string macroId in parametersToCapture)
                {
                    IParameter parameter = device.Parameter(macroId);
                    if (parameter != null)
                        captureValues.Add(parameter.Name, parameter.GetValue());
                }
            }
            return captureValues;
        }

        /// <summary>
        /// Restore the captured values of the controlword, reference and presets
        /// </summary>
        public static void RestoreCapturedParameterValues(this FenveZa.Devices.IDevice device, IDictionary<string, PValue> values)
        {
            // Without comms nothing is written; the call only logs a warning and returns.
            if (device.ConfigurationState == FenveZa.Devices.ConfigurationState.NoComms)
            {
                Logger.Warn("Unable to restore captured parameters due to NoComms");
                return;
            }
            ICommsValueProvider commsVP = device.ValueProvider as ICommsValueProvider;
            if (commsVP != null)
            {
                Dictionary<ParameterNumber, PValue> restoreValues = new Dictionary<ParameterNumber, PValue>();
                // Keys are the parameter names produced by AutoCaptureParameterValues and are
                // resolved again with device.Parameter(string); keys that do not resolve are
                // skipped.
                foreach (KeyValuePair<string, PValue> param in values)
                {
                    IParameter parameter = device.Parameter(param.Key);
                    if (parameter != null)
                    {
                        restoreValues.Add(new ParameterNumber(parameter), param.Value);
                        if (restoreValues.Count == 10)
                        {
                            // The SetValues result is not checked, so a failed batch does not stop
                            // the batches that follow.
                            commsVP.SetValues(restoreValues);
                            restoreValues.Clear();
                        }
                    }
                }

                if (restoreValues.Count > 0)
                {
                    commsVP.SetValues(restoreValues);
                }
            }
            else
            {
                // Per-parameter fallback when the value provider has no bulk interface; individual
                // SetValue results are ignored.
                foreach (KeyValuePair<string, PValue> param in values)
                {
                    IParameter parameter = device.Parameter(param.Key);
                    if (parameter != null)
                        parameter.SetValue(param.Value);
                }
            }
        }

        public static bool IsSensorless(this FenveZa.Devices.IDevice device)
        {
            // Feedback mode is only consulted while IsRfcMode holds; in any other mode the answer
            // is false.
            if (device.IsRfcMode())
            {
                IParameter feedbackModeParameter = device?.Parameter(FeedbackModeMacro);
                if (feedbackModeParameter != null)
                    return (feedbackModeParameter.Value == 1 || feedbackModeParameter.Value == 3);
            }
            return false;
        }

        public static bool IsRfcMode(this FenveZa.Devices.IDevice device)
        {
            // Mode values 2 and 3 both count; a null device gives false rather than throwing.
            return device != null && (device.Mode.Value == 3 || device.Mode.Value == 2);
        }

        public static bool IsBandwidthTuningSupported(this FenveZa.Devices.IDevice device)
        {
            // Support is judged only by whether the macro resolves to a parameter on this device.
            IParameter speedCtrlSetupParameter = device?.Parameter(SpeedControllerSetupMacro);
            return speedCtrlSetupParameter != null;
        }

        /// <summary>
        /// Steps run in a fixed order and each failure returns false at once; steps already applied
        /// are not undone.
        /// </summary>
        public static bool PrepareDriveForTestMoves(this FenveZa.Devices.IDevice device)
        {
            Logger.Trace("Preparing to take control of the drive ready to perform test moves");
            IDriveProxy dp = FenveZa.Setup.Core.DeviceServices.GetDeviceProxy<IDriveProxy>(device);
            if (dp == null)
            {
                Logger.Error($"Unable to find proxy for {device?.Classifier} - Aborting taking control of the drive");
                return false;
            }
            // Only the eighth flag is set; the return value of this write is not checked.
            dp.WriteControlWordOverride(false, false, false, false, false, false, false, true, false, false, false, false);
            if (!device.DisableAmc())
            {
                Logger.Error("Unable to disable the AMC");
                return false;
            }
            // Families 1 and 3 skip the (13, 10) write; every other family must accept it or
            // preparation fails.
            if (device.Classifier.Family.Value != 1 && device.Classifier.Family.Value != 3)
            {
                if (!dp.WriteParameter(13, 10, 0))
                {
                    Logger.Error("Unable to disable the standard motion controller");
                    return false;
                }
            }
            // The result of Reset decides the overall outcome once every earlier step has
            // succeeded.
            return device.Reset();
        }

        /// <summary>
        /// Apply some settings to the drive to make it a bit quieter to capture at a slower rate
        /// </summary>
        /// <param name="device"></param>
        public static void ApplyQuietSettings(this FenveZa.Devices.IDevice device)
        {
            (int, int, PValue)[] macrosToChange = {
                (5, 18, 6),
                //1.On - Capture application block scope signals
                (4, 12, 1),
                //0.Off - We want the proper signal for currents
                //- this is fine as we are testing at low current and
                //we have been asked to understand the real current
                (4, 32, 0),
            };
            // Each tuple gives slot, parameter and value; parameters missing on the device are
            // skipped, and SetValue results are ignored.
            foreach ((int slot, int param, PValue value) in macrosToChange)
            {
                IParameter p = device.Parameter(slot, param);
                if (p != null)
                    p.SetValue(value);
            }

            IParameter m4Rate = device.Parameter(4, 13);
            //0.25ms - Make the capture four times slower than usual
            if (m4Rate != null && m4Rate.Value > 100)
            {
                IParameter m4Div = device.Parameter(4, 14);
                if (m4Div != null)
                {
                    m4Rate.Value = 100;
                    m4Div.Value = 1000;
                }
            }
        }

        /// <summary>
        /// Default macro ids captured and restored around test moves, 22 in all; ids that do not
        /// resolve on a given device are skipped.
        /// </summary>
        static readonly string[] AutoCaptureParameterMacros = new string[] {
            "ReferenceSelector","PresetSelector","PresetSelectorTimer","JogReference","PresetReference1",
            "PresetReference2","PresetReference3","PresetReference4","PresetReference5","PresetReference6",
            "PresetReference7","PresetReference8","AccelRate1","DecelRate1","JogDecelRate",
            "JogAccelRate","SpeedCtlSetupMethod","ControlWordEnable","BipolarReferenceEnable",
            "StdMotionMode","ReverseOutputPhaseSequence","P1FeedbackReverse"};
    }
}
