/*
 * Gives elevator drives their own autotune setup: a 240-second timeout, an elevator subtitle, no
 * rotate-direction question, and a test list built from the drive mode and pruned by the AutoTune
 * parameter. Brake release and motor contactor output are fetched as config parameters by name.
 * The motor 2, reference selector, hand-off-auto and control-word overrides return null.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Options;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Main.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Options;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using System.Collections.Generic;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Config
{
    internal class ToolConfigElevator : ToolConfigGT8
    {
        /// <summary>
        /// The initializer overrides the base timeout, so each new instance starts at 240 seconds;
        /// the setter can still change it later.
        /// </summary>
        public override int TimeoutSeconds { get; set; } = 240;

        internal ToolConfigElevator(IDevice device) : base(device) { }

        public override string Subtitle
        {
            get { return Strings.ConfigPage.AutotuneTestSubtitleForElevatorDrives; }
        }

        public override bool HasRotateDirectionQuestion
        {
            get
            {
                return false;
            }
        }

        public override IEnumerable<AutotuneTestType> AutotuneTests
        {
            get
            {
                List<AutotuneTestType> autotuneTestList = new List<AutotuneTestType>();
                // BLVC and AV both give only Stationary and Rotating, with no inertia tests, and
                // SV adds FullStationary as a third candidate. Mode types not matched here start
                // with an empty list.
                switch (GetDriveModeType(Device.Mode))
                {
                    case DriveModeType.BLVC:
                        autotuneTestList.Add(AutotuneTestType.Stationary);
                        autotuneTestList.Add(AutotuneTestType.Rotating);
                        break;

                    case DriveModeType.AV:
                        autotuneTestList.Add(AutotuneTestType.Stationary);
                        autotuneTestList.Add(AutotuneTestType.Rotating);
                        break;

                    case DriveModeType.SV:
                        autotuneTestList.Add(AutotuneTestType.Stationary);
                        autotuneTestList.Add(AutotuneTestType.Rotating);
                        autotuneTestList.Add(AutotuneTestType.FullStationary);
                        break;
                }

                IParameter autotuneParameter = Device.Parameter("AutoTune");
                if (autotuneParameter != null)
                {
                    // The backward walk keeps the indices of unchecked entries stable while
                    // removing. A test is dropped when its integer value is above Maximum, below
                    // Minimum, or reported masked by ToolConfig.IsMasked against the parameter's
                    // Mask.
                    for (int i = autotuneTestList.Count - 1; i >= 0; i--)
                    {
                        AutotuneTestType autoTestType = autotuneTestList[i];
                        if (((int)autoTestType > autotuneParameter.Maximum) ||
                            ((int)autoTestType < autotuneParameter.Minimum) ||
                            ToolConfig.IsMasked((int)autoTestType, autotuneParameter.Mask))
                        {
                            autotuneTestList.Remove(autoTestType);
                        }
                    }
                }
                else
                {
                    // A device without an AutoTune parameter yields no tests at all.
                    autotuneTestList.Clear();
                }

                return autotuneTestList;
            }
        }

        public override IToolParameter BrakeControlParameter(MainViewModel mainViewModel)
        {
            // Created by the view model's ParameterFactory from the name alone, and whatever the
            // factory returns is passed back unchanged.
            return mainViewModel.ParameterFactory.CreateConfigParameter("BcRelease");
        }

        public override IToolParameter MotorContactorParameter(MainViewModel mainViewModel)
        {
            return mainViewModel.ParameterFactory.CreateConfigParameter("Ex00MotorContactorControlOutput");
        }

        public override IToolParameter SelectMotor2ParametersParameter(MainViewModel mainViewModel)
        {
            // Null here and in the six overrides below means this configuration supplies no such
            // parameter, so any caller must check for null before using the result.
            return null;
        }

        public override RevertibleParameter ReferenceSelectorParameter(MainViewModel mainViewModel)
        {
            return null;
        }

        public override RevertibleParameter HandOffAutoOperatingModeParameter(MainViewModel mainViewModel)
        {
            return null;
        }

        public override RevertibleParameter ControlOverrideEnableParameter(MainViewModel mainViewModel)
        {
            return null;
        }

        public override RevertibleParameter ControlWordOverrideParameter(MainViewModel mainViewModel)
        {
            return null;
        }

        public override RevertibleParameter ControlWordEnableParameter(MainViewModel mainViewModel)
        {
            return null;
        }

        public override RevertibleParameter ControlWordParameter(MainViewModel mainViewModel)
        {
            return null;
        }

    }
}
