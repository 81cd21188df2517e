/*
 * Configures autotune for Helium drives, which derive directly from ToolConfig rather than from
 * the GT8 base. It sets a 45-second timeout, fixed control word values, and a single Stationary
 * test that is kept only if the AutoTune parameter allows it. Most status parameters are
 * ParameterAlias wrappers that turn one bit or value of a flags or status parameter into a
 * boolean. The trip error parameter is passed through as it is.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Options;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Main.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Parameters;
using FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.Options;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Options;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using System;
using System.Collections.Generic;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Config
{
    internal class ToolConfigHelium : ToolConfig
    {
        public override int TimeoutSeconds { get; set; } = 45;

        internal ToolConfigHelium(IDevice device) : base(device) { }

        public override int ControlWordValue(ControlWord controlWord)
        {
            // Any control word not named in the switch returns this starting value.
            int value = 34816;

            switch (controlWord)
            {
                case ControlWord.DisabledForward:
                    value = 35010;
                    break;
                case ControlWord.DisabledReverse:
                    value = 35016;
                    break;
                case ControlWord.EnabledForward:
                    value = 35011;
                    break;
                case ControlWord.EnabledReverse:
                    value = 35017;
                    break;
            }

            return value;
        }

        public override IEnumerable<AutotuneTestType> AutotuneTests
        {
            get
            {
                // Stationary is the only candidate, whatever the drive mode, and pruning below can
                // still leave the list empty.
                List<AutotuneTestType> autotuneTestList = new List<AutotuneTestType>()
                {
                   AutotuneTestType.Stationary
                };

                IParameter autotuneParameter = Device.Parameter("AutoTune");
                if (autotuneParameter != null)
                {
                    // With a single entry, this loop either keeps Stationary or removes it when
                    // its value is outside the AutoTune range or masked.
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
                    autotuneTestList.Clear();
                }

                return autotuneTestList;
            }
        }

        public override IToolParameter HardwareEnableParameter(MainViewModel mainViewModel)
        {
            // True when bit 0x0001 of SequencerFlags is set. For example, 6 & 0x0001 = 0 gives
            // false, and 7 gives true.
            Func<int, bool> IntToBoolTransform = delegate (int bitField) { return (bitField & 0x0001) == 0x0001; };
            return new ParameterAlias(mainViewModel.ParameterFactory.CreateConfigParameter("SequencerFlags"), "HardwareEnable", IntToBoolTransform);
        }

        public override IToolParameter ZeroSpeedParameter(MainViewModel mainViewModel)
        {
            Func<int, bool> IntToBoolTransform = delegate (int bitField)
            {
                // For example, a DriveStatusFlags value of 0x00B0 gives 0x00B0 & 0x0080 = 0x0080,
                // so the result is true.
                return (bitField & 0x0080) == 0x0080;
            };
            // ZeroSpeed, DriveHealthy and DriveActive each ask the factory for DriveStatusFlags
            // separately and each test a different bit of it.
            return new ParameterAlias(mainViewModel.ParameterFactory.CreateConfigParameter("DriveStatusFlags"), "ZeroSpeed", IntToBoolTransform);
        }

        public override IToolParameter DriveHealthyParameter(MainViewModel mainViewModel)
        {
            // A value of 0x00B0 gives 0x00B0 & 0x0020 = 0x0020, so true. DriveActive's 0x0010 test
            // on the same value also gives true.
            Func<int, bool> IntToBoolTransform = delegate (int bitField) { return (bitField & 0x0020) == 0x0020; };
            return new ParameterAlias(mainViewModel.ParameterFactory.CreateConfigParameter("DriveStatusFlags"), "DriveHealthy", IntToBoolTransform);
        }

        public override IToolParameter DriveActiveParameter(MainViewModel mainViewModel)
        {
            Func<int, bool> IntToBoolTransform = delegate (int bitField) { return (bitField & 0x0010) == 0x0010; };
            return new ParameterAlias(mainViewModel.ParameterFactory.CreateConfigParameter("DriveStatusFlags"), "DriveActive", IntToBoolTransform);
        }

        public override IToolParameter TripErrorParameter(MainViewModel mainViewModel)
        {
            // Returned without an alias, so callers see Error0's raw value and range.
            return mainViewModel.ParameterFactory.CreateConfigParameter("Error0");
        }

        public override IToolParameter UnderVoltageActiveParameter(MainViewModel mainViewModel)
        {
            // Compares the whole DriveStatus value rather than a bit: only exactly 15 gives true,
            // so 14 and 31 both give false.
            Func<int, bool> IntToBoolTransform = delegate (int value) { return value == 15; };
            return new ParameterAlias(mainViewModel.ParameterFactory.CreateConfigParameter("DriveStatus"), "UnderVoltageActive", IntToBoolTransform);
        }
    }
}
