/*
 * Supplies the VM_POSITIVE_REF_CLAMP2 and VM_POSITIVE_REF_CLAMP1 ranges through two classes with
 * identical bodies. Each has a floor of 0 and a ceiling that depends on the drive mode and, in
 * RFC-A or RFC-S, on the P1 feedback parameters in menu 3. Open loop returns 599 and other non-RFC
 * modes return 0. RFC modes start at 50000 and may replace it with a figure derived from the
 * feedback device before VariableCommon.Clamp is applied. The arithmetic matches the
 * VM_POSITIVE_REF_CLAMP class but uses whole-number decimal constants. Neither class calls the
 * other, so any change must be made in both.
 */
using FenveZa.Devices;
using FenveZa.DatabaseClient;
using FenveZa.Parameters.Values;
using FenveZa.Menus;


namespace FenveZa.Database.GT8Plugins.Variable
{    
    [DeviceVariableMetadataAttributes("VM_POSITIVE_REF_CLAMP2")]
    public class PositiveReferenceClamp2 : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
			decimal positiveReferenceClampMaximum;
			// default(decimal) is 0. Regen or any unlisted mode returns this value without passing
			// through Clamp.
			positiveReferenceClampMaximum = default(decimal);
            
            // The mode is read once and reused for both tests.
            long mode = device.Mode.Value;

            if (mode == GT8Mode.OpenLoop)
            {
                // Open loop returns 599 directly, and Clamp is not applied on this path.
                positiveReferenceClampMaximum = new decimal(599);
            }
            else if (mode == GT8Mode.RfcA
                     || mode == GT8Mode.RfcS)
            {
                // This 50000 survives whenever a read fails, the feedback mode is 1 or more, or
                // the device type is not one of the listed values.
                positiveReferenceClampMaximum = new decimal(50000);

                IMenu menuRfcFeedback = device.Menu(3);
                // RfcFbckMode is read from menu 3, the same menu that supplies every P1 value
                // below.
                PValue valueRfcFbckMode = menuRfcFeedback.Parameter("RfcFbckMode").Value;

                // RfcFbckMode must read successfully and be below 1.0 for the feedback-based
                // calculation to run.
                if (valueRfcFbckMode.StatusOk
                    && valueRfcFbckMode.Value < 1.0m)
                {
                    PValue valueP1DeviceType = menuRfcFeedback.Parameter("P1DeviceType").Value;
                    PValue valueP1LinearFeedback = menuRfcFeedback.Parameter("P1LinearFeedback").Value;

                    if (valueP1DeviceType.StatusOk
                        && valueP1LinearFeedback.StatusOk)
                    {
                        // The device type is read once with AsInt and tested against three groups:
                        // 0, 3, 6, 7, 9, 11 and 12; then 1, 2, 4 and 5; then 14.
                        int p1DeviceType = valueP1DeviceType.AsInt;

                        // A true P1LinearFeedback selects pitch-based formulas, and false selects
                        // per-revolution formulas.
                        if (valueP1LinearFeedback.AsBool)
                        {
                            // direct linear feedback
                            if (p1DeviceType == 0
                                || p1DeviceType == 3
                                || p1DeviceType == 6
                                || p1DeviceType == 7
                                || p1DeviceType == 9
                                || p1DeviceType == 11
                                || p1DeviceType == 12)
                            {
                                PValue valueP1LinearLinePitch = menuRfcFeedback.Parameter("P1LinearLinePitch").Value;

                                if (valueP1LinearLinePitch.StatusOk)
                                {
                                    // A line pitch of 20 gives 500000 / 20 = 25000. A pitch of 0
                                    // would make the decimal division throw DivideByZeroException.
                                    positiveReferenceClampMaximum = new decimal(500000) / valueP1LinearLinePitch.Value;
                                }
                            }
                            // direct rotary feedback
                            else if (p1DeviceType == 1
                                     || p1DeviceType == 2
                                     || p1DeviceType == 4
                                     || p1DeviceType == 5)
                            {
                                // This group still reads P1LinearLinePitch, because the
                                // linear-feedback flag selected the pitch-based formulas.
                                PValue valueP1LinearLinePitch = menuRfcFeedback.Parameter("P1LinearLinePitch").Value;

                                if (valueP1LinearLinePitch.StatusOk)
                                {
                                    // The extra division by 2 halves the result, so a pitch of 20
                                    // gives 12500.
                                    positiveReferenceClampMaximum = new decimal(500000) / valueP1LinearLinePitch.Value / new decimal(2);
                                }
                            }
                            // direct resolver feedback                            
                            else if (p1DeviceType == 14)
                            {
                                PValue valueP1PolePitch = menuRfcFeedback.Parameter("P1PolePitch").Value;
                                PValue valueP1ResolverPoles = menuRfcFeedback.Parameter("P1ResolverPoles").Value;

                                // Both pole pitch and resolver poles must read successfully. If
                                // either read fails, 50000 stays.
                                if (valueP1PolePitch.StatusOk
                                     && valueP1ResolverPoles.StatusOk)
                                {
                                    // The two values divide in turn, so a pole pitch of 10 and 2
                                    // poles give 1000000 / 10 / 2 = 50000.
                                    positiveReferenceClampMaximum = new decimal(1000000) / valueP1PolePitch.Value / valueP1ResolverPoles.Value;
                                }
                            }
                        }
                        else
                        {
                            // direct linear feedback
                            if (p1DeviceType == 0
                                || p1DeviceType == 3
                                || p1DeviceType == 6
                                || p1DeviceType == 7
                                || p1DeviceType == 9
                                || p1DeviceType == 11
                                || p1DeviceType == 12)
                            {
                                PValue valueP1RotaryLinesPerRev = menuRfcFeedback.Parameter("P1RotaryLinesPerRev").Value;

                                if (valueP1RotaryLinesPerRev.StatusOk)
                                {
                                    // 1024 lines per revolution give 30000000 / 1024 = 29296.875.
                                    positiveReferenceClampMaximum = new decimal(30000000) / valueP1RotaryLinesPerRev.Value;
                                }
                            }
                            // direct rotary feedback
                            else if (p1DeviceType == 1
                                     || p1DeviceType == 2
                                     || p1DeviceType == 4
                                     || p1DeviceType == 5)
                            {
                                // Types 1, 2, 4 and 5 use the same lines-per-revolution parameter
                                // as the first group but halve the result.
                                PValue valueP1RotaryLinesPerRev = menuRfcFeedback.Parameter("P1RotaryLinesPerRev").Value;

                                if (valueP1RotaryLinesPerRev.StatusOk)
                                {
                                    // Halved, 1024 lines give 14648.4375.
                                    positiveReferenceClampMaximum = new decimal(30000000) / valueP1RotaryLinesPerRev.Value / new decimal(2);
                                }
                            }
                            // direct resolver feedback
                            else if (p1DeviceType == 14)
                            {
                                // Only the pole count is used here, unlike the linear-feedback
                                // resolver case, which also divides by pole pitch.
                                PValue valueP1ResolverPoles = menuRfcFeedback.Parameter("P1ResolverPoles").Value;

                                if (valueP1ResolverPoles.StatusOk)
                                {
                                    // Two resolver poles give 30000000, which lies above the 50000
                                    // bound handed to Clamp.
                                    positiveReferenceClampMaximum = new decimal(60000000) / valueP1ResolverPoles.Value;
                                }
                            }
                        }
                    }
                }

                // Clamp receives the value by reference with 50000 and 0. Only the RFC path
                // reaches this call.
                VariableCommon.Clamp(ref positiveReferenceClampMaximum, new decimal(50000), 0);
            }

            return positiveReferenceClampMaximum;
        }
    }

    /// <summary>
    /// Edits to the formulas here must be mirrored in PositiveReferenceClamp2 above and in
    /// PositiveReferenceClamp, which hold the same branches.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_POSITIVE_REF_CLAMP1")]
    public class PositiveReferenceClamp1 : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
			decimal positiveReferenceClampMaximum;
			// Starting at 0 means Regen mode ends with a ceiling equal to the floor.
			positiveReferenceClampMaximum = default(decimal);
            
            long mode = device.Mode.Value;

            if (mode == GT8Mode.OpenLoop)
            {
                // 599 matches the open-loop value in the other reference clamp classes, and it is
                // returned without Clamp.
                positiveReferenceClampMaximum = new decimal(599);
            }
            else if (mode == GT8Mode.RfcA
                     || mode == GT8Mode.RfcS)
            {
                positiveReferenceClampMaximum = new decimal(50000);

                IMenu menuRfcFeedback = device.Menu(3);
                PValue valueRfcFbckMode = menuRfcFeedback.Parameter("RfcFbckMode").Value;

                // A failed read of RfcFbckMode, or a value of 1.0 or more, leaves 50000 in place.
                if (valueRfcFbckMode.StatusOk
                    && valueRfcFbckMode.Value < 1.0m)
                {
                    PValue valueP1DeviceType = menuRfcFeedback.Parameter("P1DeviceType").Value;
                    PValue valueP1LinearFeedback = menuRfcFeedback.Parameter("P1LinearFeedback").Value;

                    // If either P1DeviceType or P1LinearFeedback fails to read, no formula runs
                    // and 50000 stays.
                    if (valueP1DeviceType.StatusOk
                        && valueP1LinearFeedback.StatusOk)
                    {
                        // AsInt turns the device type into the int that the group tests compare
                        // against.
                        int p1DeviceType = valueP1DeviceType.AsInt;

                        if (valueP1LinearFeedback.AsBool)
                        {
                            // direct linear feedback
                            if (p1DeviceType == 0
                                || p1DeviceType == 3
                                || p1DeviceType == 6
                                || p1DeviceType == 7
                                || p1DeviceType == 9
                                || p1DeviceType == 11
                                || p1DeviceType == 12)
                            {
                                PValue valueP1LinearLinePitch = menuRfcFeedback.Parameter("P1LinearLinePitch").Value;

                                if (valueP1LinearLinePitch.StatusOk)
                                {
                                    // For example, a line pitch of 40 gives 500000 / 40 = 12500.
                                    positiveReferenceClampMaximum = new decimal(500000) / valueP1LinearLinePitch.Value;
                                }
                            }
                            // direct rotary feedback
                            else if (p1DeviceType == 1
                                     || p1DeviceType == 2
                                     || p1DeviceType == 4
                                     || p1DeviceType == 5)
                            {
                                PValue valueP1LinearLinePitch = menuRfcFeedback.Parameter("P1LinearLinePitch").Value;

                                if (valueP1LinearLinePitch.StatusOk)
                                {
                                    // After halving, a line pitch of 40 gives 6250 here.
                                    positiveReferenceClampMaximum = new decimal(500000) / valueP1LinearLinePitch.Value / new decimal(2);
                                }
                            }
                            // direct resolver feedback                            
                            else if (p1DeviceType == 14)
                            {
                                PValue valueP1PolePitch = menuRfcFeedback.Parameter("P1PolePitch").Value;
                                PValue valueP1ResolverPoles = menuRfcFeedback.Parameter("P1ResolverPoles").Value;

                                if (valueP1PolePitch.StatusOk
                                     && valueP1ResolverPoles.StatusOk)
                                {
                                    // A pole pitch of 5 with 4 poles gives 1000000 / 5 / 4 =
                                    // 50000. A zero in either value would throw
                                    // DivideByZeroException.
                                    positiveReferenceClampMaximum = new decimal(1000000) / valueP1PolePitch.Value / valueP1ResolverPoles.Value;
                                }
                            }
                        }
                        else
                        {
                            // direct linear feedback
                            if (p1DeviceType == 0
                                || p1DeviceType == 3
                                || p1DeviceType == 6
                                || p1DeviceType == 7
                                || p1DeviceType == 9
                                || p1DeviceType == 11
                                || p1DeviceType == 12)
                            {
                                PValue valueP1RotaryLinesPerRev = menuRfcFeedback.Parameter("P1RotaryLinesPerRev").Value;

                                if (valueP1RotaryLinesPerRev.StatusOk)
                                {
                                    // 2048 lines per revolution give 30000000 / 2048 = 14648.4375.
                                    positiveReferenceClampMaximum = new decimal(30000000) / valueP1RotaryLinesPerRev.Value;
                                }
                            }
                            // direct rotary feedback
                            else if (p1DeviceType == 1
                                     || p1DeviceType == 2
                                     || p1DeviceType == 4
                                     || p1DeviceType == 5)
                            {
                                // As in the first group, P1RotaryLinesPerRev is read and the
                                // result is then halved.
                                PValue valueP1RotaryLinesPerRev = menuRfcFeedback.Parameter("P1RotaryLinesPerRev").Value;

                                if (valueP1RotaryLinesPerRev.StatusOk)
                                {
                                    // Halved, 2048 lines give 7324.21875.
                                    positiveReferenceClampMaximum = new decimal(30000000) / valueP1RotaryLinesPerRev.Value / new decimal(2);
                                }
                            }
                            // direct resolver feedback
                            else if (p1DeviceType == 14)
                            {
                                // In this per-revolution branch, type 14 reads P1ResolverPoles
                                // alone.
                                PValue valueP1ResolverPoles = menuRfcFeedback.Parameter("P1ResolverPoles").Value;

                                if (valueP1ResolverPoles.StatusOk)
                                {
                                    // 4 resolver poles give 60000000 / 4 = 15000000, which is left
                                    // to the Clamp call.
                                    positiveReferenceClampMaximum = new decimal(60000000) / valueP1ResolverPoles.Value;
                                }
                            }
                        }
                    }
                }

                // Clamp uses the same bounds as in PositiveReferenceClamp2, 50000 and 0.
                VariableCommon.Clamp(ref positiveReferenceClampMaximum, new decimal(50000), 0);
            }

            // The value is returned as computed, so the caller sees 599, 0 or the RFC result.
            return positiveReferenceClampMaximum;
        }
    }
}
