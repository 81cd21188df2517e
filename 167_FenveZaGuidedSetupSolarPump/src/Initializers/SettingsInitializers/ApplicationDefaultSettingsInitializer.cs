/*
 * Loads a drive parameter file stored as an embedded resource and writes its values to the
 * connected drive. The file is chosen by drive classifier and, for classifiers 5, 1 and 2, also by
 * the drive's mode value. Apply delegates to the static ApplyModeBasedDefaults, which can also be
 * called directly with any device and configuration. After each file value is written, some
 * parameters can be overwritten. Parameters 30.132 to 30.134 depend on the classifier and the
 * value read from parameter 11.33, and parameter 3.24 depends on the motor control type being
 * permanent magnet with feedback.
 */
using System.Text;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.GuidedSetup.Shared.Initializers;
using FenveZa.GuidedSetup.Shared.Initializers.ProjectInitializers;
using FenveZa.GuidedSetup.SolarPump.Configuration;
using FenveZa.GuidedSetup.SolarPump.Enums;
using FenveZa.GuidedSetup.SolarPump.Properties;
using FenveZa.Parameters;

namespace FenveZa.GuidedSetup.SolarPump.Initializers.SettingsInitializers
{
    /// <summary>
    /// Class to load and push a predefined parameter set to drive.
    /// </summary>
    /// <seealso cref="FenveZa.GuidedSetup.Shared.Initializers.ProjectInitializers.IProjectInitializer" />
    public class ApplicationDefaultSettingsInitializer : IProjectInitializer
    {
        /// <summary>
        /// Drive whose parameters are read and written; Apply hands it to ApplyModeBasedDefaults.
        /// </summary>
        private readonly IConnectDevice _connectDevice;
        /// <summary>
        /// Supplies CurrentMotorControlType, which only the parameter 3.24 case reads.
        /// </summary>
        private readonly ISolarPumpConfiguration _pumpSolarConfiguration;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationDefaultSettingsInitializer" /> class.
        /// </summary>
        /// <param name="connectDevice">Underlying connect device.</param>
        /// <param name="solarPumpConfiguration">The solar pump configuration service.</param>
        public ApplicationDefaultSettingsInitializer(
        IConnectDevice connectDevice,
        ISolarPumpConfiguration solarPumpConfiguration)
        {
            _connectDevice = connectDevice;
            _pumpSolarConfiguration = solarPumpConfiguration;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is applicable.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is applicable; otherwise, <c>false</c>.
        /// </value>
        public bool IsApplicable => true;

        /// <summary>
        /// Applies this instance.
        /// </summary>
        /// <returns>IInitializerResponse.</returns>
        public IInitializerResponse Apply()
        {
            // Applies the defaults to the connected drive and returns Succeeded whenever
            // ApplyModeBasedDefaults returns without throwing.
            ApplyModeBasedDefaults(_connectDevice, _pumpSolarConfiguration);
            return InitializerResponse.Succeeded();
        }
        public static void ApplyModeBasedDefaults(IConnectDevice device, ISolarPumpConfiguration configuration)
        {
            // Starting content only; each branch of the classifier test below reassigns it, so the
            // test alone decides the final file.
            var fileContent = Encoding.UTF8.GetString(Resources.InitialiseParametersCommanderC);
            var splitboostclassifers = new[] { 5, 1, 2 };
            var splitboostclassifersC300C = new[] { 265, 264 };
            var  splitboostclassifersC300PM = new[] { 771 };


            // Classifier 5, 1 or 2 selects one of three files by mode: mode 1 gives
            // InitialiseParametersUnidriveMOL, mode 2 gives InitialiseParametersUnidriveMRFCA, and
            // any other mode gives InitialiseParametersUnidriveMRFCS. Classifier 771 gets
            // InitialiseParametersCommanderC300PM. Every other classifier, including 265 and 264,
            // falls back to InitialiseParametersCommanderC.
            if (device.Classifier.IsOneOf(splitboostclassifers))
            {

                switch ((int)device.Mode.Value)
                {
                    case 1:
                        fileContent = Encoding.UTF8.GetString(Resources.InitialiseParametersUnidriveMOL);
                        break;
                    case 2:
                        fileContent = Encoding.UTF8.GetString(Resources.InitialiseParametersUnidriveMRFCA);
                        break;
                    default:
                        fileContent = Encoding.UTF8.GetString(Resources.InitialiseParametersUnidriveMRFCS);
                        break;
                }
            }

            else if (device.Classifier.IsOneOf(splitboostclassifersC300PM))
            {
                fileContent = Encoding.UTF8.GetString(Resources.InitialiseParametersCommanderC300PM);
            }
            else
            {
                fileContent = Encoding.UTF8.GetString(Resources.InitialiseParametersCommanderC);
            }
            
            // Encoding.GetString keeps a leading byte-order mark as a U+FEFF character, so it is
            // stripped here to put the XML declaration at the very start of the text passed to
            // ParameterFile.FromXml.
            var preamble = Encoding.UTF8.GetString(Encoding.UTF8.GetPreamble());
            if (fileContent.StartsWith(preamble, System.StringComparison.Ordinal))
            {
                fileContent = fileContent.Remove(0, preamble.Length);
            }

            var parameterFile = ParameterFile.FromXml(fileContent);
            // Read once before the loop, so the branch taken for 30.132 to 30.134 stays the same
            // even if the file also writes parameter 11.33.
            var currentCurrentScalingValue = device.UnderlyingDevice.Parameter(11, 33).Value.AsInt;

            foreach (var menu in parameterFile.Menus)
            {
                foreach (var parameter in menu.Parameters)
                {
                    
                    var fileValue = parameter.Value;

                    // Looks up the file's menu and parameter number on the drive; parameters the
                    // drive does not have are skipped without error.
                    var parameterReference = device.UnderlyingDevice.Parameter(parameter.MenuNumber, parameter.Number);
                    if (parameterReference != null)
                    {
                        // Writes only values that differ, so parameters already at the file value
                        // are not written again.
                        if (parameterReference.Value != fileValue)
                        {
                            parameterReference.Value = fileValue;
                        }
                        #region Special cases for ramp lin settings
                        // The ramp overrides run after the file value has been written, so for
                        // 30.132, 30.133 and 30.134 the later assignment wins. Example: classifier
                        // 265 with 11.33 at 1 takes this branch and sets 260, 360 and 310.
                        // Classifier 265 with 11.33 at 2 matches neither branch, and neither does
                        // classifier 5 with 11.33 at 1, so the file values stay. Classifier 5 with
                        // 11.33 at 2 or more takes the second branch, giving 730, 900 and 810.
                        if (currentCurrentScalingValue < 2 && (device.Classifier.IsOneOf(splitboostclassifersC300C) || 
                            (currentCurrentScalingValue < 2 && device.Classifier.IsOneOf(splitboostclassifersC300PM)) ||
                            (currentCurrentScalingValue == 0 && device.Classifier.IsOneOf(splitboostclassifers))))
                        {
                            if (parameterReference == device.UnderlyingDevice.Parameter(30, 132))
                            {
                                parameterReference.Value = 260;
                            }
                            if (parameterReference == device.UnderlyingDevice.Parameter(30, 133))
                            {
                                parameterReference.Value = 360;
                            }
                            if (parameterReference == device.UnderlyingDevice.Parameter(30, 134))
                            {
                                parameterReference.Value = 310;
                            }

                        }
                        else if ((currentCurrentScalingValue >= 3 && device.Classifier.IsOneOf(splitboostclassifersC300C)) ||
                            (currentCurrentScalingValue >= 3 && device.Classifier.IsOneOf(splitboostclassifersC300PM))||
                        (currentCurrentScalingValue >= 2 && device.Classifier.IsOneOf(splitboostclassifers)))
                        {
                            if (parameterReference == device.UnderlyingDevice.Parameter(30, 132))
                            {
                                parameterReference.Value = 730;
                            }
                            if (parameterReference == device.UnderlyingDevice.Parameter(30, 133))
                            {
                                parameterReference.Value = 900;
                            }
                            if (parameterReference == device.UnderlyingDevice.Parameter(30, 134))
                            {
                                parameterReference.Value = 810;
                            }
                        }
                        #endregion
                        #region Set Motor Type to bypass star/delta selection with 6000 parameter file 
                        // Runs only when the loop reaches parameter 3.24 in the file, so a file
                        // without 3.24 leaves that parameter as it was. When it does match, the
                        // file value just written is replaced by 0.
                        if (configuration.CurrentMotorControlType == MotorControlType.PermanentMagnetWithFeedback && 
                            device.Classifier.IsOneOf(splitboostclassifers) && parameterReference == device.UnderlyingDevice.Parameter(3, 24))
                        {
                            device.UnderlyingDevice.Parameter(3, 24).SetValue(0);
                        }
                        #endregion
                    }
                }

            }
        }
    }
}
