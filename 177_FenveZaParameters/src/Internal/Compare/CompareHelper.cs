/*
 * Compares two devices, or parameter files that an IDeviceProvider turns into devices, and
 * collects each difference as a CompareDifference. The device-to-device Compare maps
 * CompareOptions onto CompareSkipFlags. It then runs the configuration, top-level parameter and
 * slot comparisons in that order, each appending to one shared list. Slot comparison reuses the
 * configuration and parameter comparisons for each slot device. Iteration runs over the source's
 * parameters and slots, so items that exist only in the target produce no difference. Every
 * difference carries the target side first and the source side second.
 */
using FenveZa.Devices;
using FenveZa.Parameters.ExtensionMethods;
using FenveZa.Slots;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.Parameters.Internal.Compare
{
    /// <summary>
    /// This provides a central location for the actual comparison of devices and parameter files.
    /// </summary>
    internal static class CompareHelper
    {
        /// <summary>
        /// Records the exception that turns a Compare call into Failed.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #region Comparison Methods

        /// <summary>
        /// Adds one difference per mismatched identity property. A Value of -1 or an empty Name on
        /// either side counts as unknown and suppresses that check. A null argument on either side
        /// adds nothing at all.
        /// </summary>
        private static void ConfigurationComparison(IDeviceConfiguration target, IDeviceConfiguration source, ref List<CompareDifference> diffItems)
        {
            if (target == null || source == null)
            {
                return;
            }

            // Mode, Region and Model are checked only when the target is a drive; the source's
            // type is not looked at.
            if (target.Type == DeviceType.Drive)
            {
                // Example: target Mode 2 against source Mode -1 adds nothing; 2 against 3 adds a
                // Mode difference carrying both captions.
                if (source.Mode.Value != target.Mode.Value && source.Mode.Value != -1 && target.Mode.Value != -1)
                {
                    diffItems.Add(new CompareDifference(CompareCategory.Mode, target.Mode.Caption, source.Mode.Caption));
                }
                if (source.Region.Value != target.Region.Value && source.Region.Value != -1 && target.Region.Value != -1)
                {
                    diffItems.Add(new CompareDifference( CompareCategory.Region, target.Region.Caption, source.Region.Caption));
                }
                // Model is skipped when either side has no model or an empty name.
                if (source.Model != null && target.Model != null && source.Model.Name != target.Model.Name && source.Model.Name != string.Empty && target.Model.Name != string.Empty)
                {
                    diffItems.Add(new CompareDifference(CompareCategory.Model, target.Model.Name, source.Model.Name));
                }
            }
            // Version, Family and Product are checked for every device type.
            if (source.Version.Name != target.Version.Name && source.Version.Name != string.Empty && target.Version.Name != string.Empty)
            {
                diffItems.Add(new CompareDifference(CompareCategory.Version, target.Version.Name, source.Version.Name));
            }
            // Family and Product are compared by Value, but the empty test uses Name, so a Value
            // mismatch is not reported when either side's Name is empty.
            if (source.Classifier.Family.Value != target.Classifier.Family.Value && source.Classifier.Family.Name != string.Empty && target.Classifier.Family.Name != string.Empty)
            {
                diffItems.Add(new CompareDifference(CompareCategory.Family, target.Classifier.Family.Name, source.Classifier.Family.Name));
            }
            if (source.Classifier.Product.Value != target.Classifier.Product.Value && source.Classifier.Product.Name != string.Empty && target.Classifier.Product.Name != string.Empty)
            {
                diffItems.Add(new CompareDifference(CompareCategory.Product, target.Classifier.Product.Name, source.Classifier.Product.Name));
            }
        }

        /// <summary>
        /// Walks the source's slots and pairs each with the target slot of the same number, so
        /// slots only the target has are never visited. For each pair it reports occupancy and
        /// product differences, then compares the slot devices' configuration and parameters.
        /// </summary>
        private static void DeviceSlotsComparsion(ISlotAccessor target, ISlotAccessor source, ref List<CompareDifference> diffItems, CompareSkipFlags skipFlags)
        {
            foreach (var sourceSlot in source.Slots)
            {
                // Slot may return null for a number the target lacks; the parameter step below
                // still runs in that case.
                var targetSlot = target.Slot(sourceSlot.Number);

                if (targetSlot != null)
                {
                    // Exactly one side has a device: reported as SlotOption, carrying the slot
                    // numbers rather than parameters.
                    if ((targetSlot.Device == null && sourceSlot.Device != null) || (targetSlot.Device != null && sourceSlot.Device == null))
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.SlotOption, targetSlot.Number, sourceSlot.Number));
                    }

                    if (targetSlot.Device != null && sourceSlot.Device != null)
                    {
                        var targetOutputProductId = targetSlot.Device.Classifier.Product.Value;
                        var outputProductId = sourceSlot.Device.Classifier.Product.Value;

                        // Different products in the same slot: the continue skips the
                        // configuration and parameter comparison, so that slot yields this single
                        // difference.
                        if (targetOutputProductId != outputProductId)
                        {
                            diffItems.Add(new CompareDifference(CompareCategory.Slot, targetSlot.Number, sourceSlot.Number));
                            continue;
                        }

                        ConfigurationComparison(targetSlot.Device, sourceSlot.Device, ref diffItems);
                    }
                }

                // Runs for every slot not skipped above. A missing or empty target slot makes
                // every source slot parameter a missing difference; an empty source slot adds
                // nothing. Only SkipNonParameter and CompareToDefault pass through, so menu skips
                // never apply inside slots. For example, options SkipMenuZero | CompareToDefaults
                // give SkipMenu0 | SkipNonParameter | CompareToDefault at top level, but only the
                // last two here, so menu 0 of slot devices is still compared.
                ParametersComparison(targetSlot?.Device, sourceSlot?.Device, ref diffItems, skipFlags & (CompareSkipFlags.SkipNonParameter | CompareSkipFlags.CompareToDefault));
                
            }
        }

        /// <summary>
        /// Yields SkipMenu0 when options carry SkipMenuZero and None otherwise; the two devices do
        /// not affect the result.
        /// </summary>
        private static CompareSkipFlags MenusSkippedDueToMissingOrMismatchedSlots(IDevice target, IDevice source, CompareOptions options)
        {
            var skipMenus = CompareSkipFlags.None;

            if (options.HasFlag(CompareOptions.SkipMenuZero))
            {
                skipMenus = skipMenus | CompareSkipFlags.SkipMenu0;
            }
            return skipMenus;
        }
        /// <summary>
        /// Walks the source parameters, dropping those in skipped menus, and looks each one up in
        /// the target by menu and parameter number. Three early value checks may report a single
        /// Value difference and move on. Otherwise every property is compared one by one, so one
        /// parameter can yield many differences. A null source adds nothing.
        /// </summary>
        private static void ParametersComparison(IParameters target, IParameters source, ref List<CompareDifference> diffItems, CompareSkipFlags skipFlags)
        {
            if (source == null)
            {
                return;
            }

            foreach (var sourceParameter in source.Parameters)
            {
                // Menu filters test only the source parameter's menu; menus 0, 15, 16, 17 and 24
                // can be skipped.
                if (skipFlags.HasFlag(CompareSkipFlags.SkipMenu0) && sourceParameter.MenuNumber == 0)
                {
                    continue;
                }
                if (skipFlags.HasFlag(CompareSkipFlags.SkipMenu15) && sourceParameter.MenuNumber == 15)
                {
                    continue;
                }

                if (skipFlags.HasFlag(CompareSkipFlags.SkipMenu16) && sourceParameter.MenuNumber == 16)
                {
                    continue;
                }

                if (skipFlags.HasFlag(CompareSkipFlags.SkipMenu17) && sourceParameter.MenuNumber == 17)
                {
                    continue;
                }

                if (skipFlags.HasFlag(CompareSkipFlags.SkipMenu24) && sourceParameter.MenuNumber == 24)
                {
                    continue;
                }

                // A null target, as for an empty or missing slot, makes every unskipped source
                // parameter a missing difference.
                var targetParameter = target?.Parameter(sourceParameter.MenuNumber, sourceParameter.ParamNumber);

                if (targetParameter == null)
                {
                    // Absent from the target: the difference carries null on the target side.
                    diffItems.Add(new CompareDifference(CompareCategory.Value, null, sourceParameter));
                }
                else if (targetParameter != null)
                {

                    // Only the first early check that matches fires. With CompareToDefault, a
                    // value difference, or a source marked NoDefault, is reported at once when the
                    // source is both cloneable and writeable.
                    if ((skipFlags.HasFlag(CompareSkipFlags.CompareToDefault)) && ((sourceParameter.Value.FixedPointValue != targetParameter.Value.FixedPointValue)
                        || sourceParameter.NoDefault)
                            && sourceParameter.Cloneable && sourceParameter.Writeable)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.Value, targetParameter, sourceParameter));
                        continue;
                    }
                    else if ((skipFlags.HasFlag(CompareSkipFlags.CompareToDefault)) && ((sourceParameter.Value.FixedPointValue != targetParameter.Value.FixedPointValue || sourceParameter.NoDefault) && sourceParameter.Value.FixedPointValue != sourceParameter.Default.FixedPointValue))
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.Value, targetParameter, sourceParameter));
                        continue;
                    }
                    else if (skipFlags.HasFlag(CompareSkipFlags.SkipNonParameter) && (targetParameter.Value.FixedPointValue != sourceParameter.Value.FixedPointValue))
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.Value, targetParameter, sourceParameter));
                        continue;
                    }

                    // Per-property checks: each mismatch appends its own item with the same target
                    // and source pair.
                    if (targetParameter.Name != sourceParameter.Name)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.Name, targetParameter, sourceParameter));
                    }
                    if (targetParameter.Number != sourceParameter.Number)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.Number, targetParameter, sourceParameter));
                    }
                    if (targetParameter.Identifier != sourceParameter.Identifier)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.Identifier, targetParameter, sourceParameter));
                    }
                    if (targetParameter.MenuNumber != sourceParameter.MenuNumber)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.MenuNumber, targetParameter, sourceParameter));
                    }
                    if (targetParameter.ParamNumber != sourceParameter.ParamNumber)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.ParamNumber, targetParameter, sourceParameter));
                    }
                    if (targetParameter.IsParameterPointer != sourceParameter.IsParameterPointer)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.IsParameterPointer, targetParameter, sourceParameter));
                    }
                    if (targetParameter.Keypad != sourceParameter.Keypad)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.Keypad, targetParameter, sourceParameter));
                    }
                    if (targetParameter.Caption != sourceParameter.Caption)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.Caption, targetParameter, sourceParameter));
                    }
                    if (targetParameter.ToolTip != sourceParameter.ToolTip)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.ToolTip, targetParameter, sourceParameter));
                    }
                    if (targetParameter.Help != sourceParameter.Help)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.Help, targetParameter, sourceParameter));
                    }
                    if (targetParameter.Minimum != sourceParameter.Minimum)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.Minimum, targetParameter, sourceParameter));
                    }
                    if (targetParameter.Maximum != sourceParameter.Maximum)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.Maximum, targetParameter, sourceParameter));
                    }
                    if (targetParameter.Default != sourceParameter.Default)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.Default, targetParameter, sourceParameter));
                    }
                    // With CompareToDefault, a cloneable source marked NoDefault is reported here
                    // even when the values are equal.
                    if (targetParameter.Value != sourceParameter.Value || (skipFlags.HasFlag(CompareSkipFlags.CompareToDefault) && sourceParameter.Cloneable && sourceParameter.NoDefault))
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.Value, targetParameter, sourceParameter));
                    }
                    if (targetParameter.Writeable != sourceParameter.Writeable)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.Writeable, targetParameter, sourceParameter));
                    }
                    if (targetParameter.Readable != sourceParameter.Readable)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.Readable, targetParameter, sourceParameter));
                    }
                    if (targetParameter.Protected != sourceParameter.Protected)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.Protected, targetParameter, sourceParameter));
                    }
                    if (targetParameter.Visible != sourceParameter.Visible)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.Visible, targetParameter, sourceParameter));
                    }
                    if (targetParameter.Cloneable != sourceParameter.Cloneable)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.Cloneable, targetParameter, sourceParameter));
                    }
                    if (targetParameter.RatingDepedent != sourceParameter.RatingDepedent)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.RatingDepedent, targetParameter, sourceParameter));
                    }
                    if (targetParameter.NoDefault != sourceParameter.NoDefault)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.NoDefault, targetParameter, sourceParameter));
                    }
                    if (targetParameter.VariableRange != sourceParameter.VariableRange)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.VariableRange, targetParameter, sourceParameter));
                    }
                    if (targetParameter.Mnemonic != sourceParameter.Mnemonic)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.Mnemonic, targetParameter, sourceParameter));
                    }
                    if (targetParameter.Destination != sourceParameter.Destination)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.Destination, targetParameter, sourceParameter));
                    }
                    if (targetParameter.NoDownload != sourceParameter.NoDownload)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.NoDownload, targetParameter, sourceParameter));
                    }
                    if (targetParameter.Filtered != sourceParameter.Filtered)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.Filtered, targetParameter, sourceParameter));
                    }
                    if (targetParameter.PseudoReadOnly != sourceParameter.PseudoReadOnly)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.PseudoReadOnly, targetParameter, sourceParameter));
                    }
                    if (targetParameter.DisplayFormat != sourceParameter.DisplayFormat)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.DisplayFormat, targetParameter, sourceParameter));
                    }
                    if (targetParameter.Precision != sourceParameter.Precision)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.Precision, targetParameter, sourceParameter));
                    }
                    if (targetParameter.Count != sourceParameter.Count)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.Count, targetParameter, sourceParameter));
                    }
                    if (targetParameter.Type != sourceParameter.Type)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.Type, targetParameter, sourceParameter));
                    }
                    if (targetParameter.UpdateRate != sourceParameter.UpdateRate)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.UpdateRate, targetParameter, sourceParameter));
                    }
                    if (targetParameter.RequestedUpdateRate != sourceParameter.RequestedUpdateRate)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.RequestedUpdateRate, targetParameter, sourceParameter));
                    }
                    if (targetParameter.UnitId != sourceParameter.UnitId)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.UnitId, targetParameter, sourceParameter));
                    }
                    if (targetParameter.UnitSymbol != sourceParameter.UnitSymbol)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.UnitSymbol, targetParameter, sourceParameter));
                    }
                    if (targetParameter.UnitToolTip != sourceParameter.UnitToolTip)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.UnitToolTip, targetParameter, sourceParameter));
                    }
                    if (targetParameter.MnemonicCaption != sourceParameter.MnemonicCaption)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.MnemonicCaption, targetParameter, sourceParameter));
                    }
                    if (targetParameter.MnemonicToolTip != sourceParameter.MnemonicToolTip)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.MnemonicToolTip, targetParameter, sourceParameter));
                    }
                    if (targetParameter.MnemonicHelp != sourceParameter.MnemonicHelp)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.MnemonicHelp, targetParameter, sourceParameter));
                    }
                    // SequenceEqual compares element by element in order, so equal items in a
                    // different order count as a difference. A null list throws, which Compare
                    // turns into Failed.
                    if (!targetParameter.MnemonicCaptionList.SequenceEqual(sourceParameter.MnemonicCaptionList))
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.MnemonicCaptionList, targetParameter, sourceParameter));
                    }
                    if (!targetParameter.MnemonicToolTipList.SequenceEqual(sourceParameter.MnemonicToolTipList))
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.MnemonicToolTipList, targetParameter, sourceParameter));
                    }
                    if (!targetParameter.MnemonicHelpList.SequenceEqual(sourceParameter.MnemonicHelpList))
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.MnemonicHelpList, targetParameter, sourceParameter));
                    }
                    if (!targetParameter.Relationships.SequenceEqual(sourceParameter.Relationships))
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.Relationships, targetParameter, sourceParameter));
                    }
                    if (targetParameter.Image != sourceParameter.Image)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.Image, targetParameter, sourceParameter));
                    }
                    if (targetParameter.MetaData != sourceParameter.MetaData)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.MetaData, targetParameter, sourceParameter));
                    }
                    if (targetParameter.Size != sourceParameter.Size)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.Size, targetParameter, sourceParameter));
                    }
                    if (targetParameter.Signed != sourceParameter.Signed)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.Signed, targetParameter, sourceParameter));
                    }
                    if (targetParameter.Mask != sourceParameter.Mask)
                    {
                        diffItems.Add(new CompareDifference(CompareCategory.Mask, targetParameter, sourceParameter));
                    }
                }
            }
        }
        #endregion Comparison Methods

        /// <summary>
        /// Decides from runtime types alone. It accepts two parameter files, two device
        /// configurations, or a configuration source with a parameter file target. A source that is
        /// only a parameter file against a configuration target, or a null on either side, gives
        /// false.
        /// </summary>
        public static bool CanCompare(object source, object target,
            CompareRestrictions typeRestriction = CompareRestrictions.FullMatch)
        {
            // equal types can always be compared
            if (source is IParameterFile && target is IParameterFile)
            {
                return true;
            }
            var sourceConfig = source as IDeviceConfiguration;
            var targetConfig = target as IDeviceConfiguration;

            if (sourceConfig != null && targetConfig != null)
            {
                return true;
            }
            if (sourceConfig != null && target is IParameterFile)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps the options onto skip flags and runs the three comparison stages. The out list is
        /// filled in the finally block, so on Failed the caller still gets whatever differences
        /// were gathered before the exception.
        /// </summary>
        public static CompareResults Compare(IDevice source, IDevice target, out List<CompareDifference> parameters,
            CompareOptions options = CompareOptions.None,
            CompareRestrictions typeRestriction = CompareRestrictions.FullMatch)
        {
            var result = CompareResults.Ok;
            var diffItems = new List<CompareDifference>();

            // Assigned up front because an out parameter must be set on every path; the finally
            // block replaces it.
            parameters = new List<CompareDifference>();

            CompareSkipFlags skipOptions = CompareSkipFlags.None;
            // HasFlag(ParameterCompare) needs both of its bits, 0x08 and SkipMenuZero's 0x02.
            // Example: options 0x0A give SkipNonParameter here and SkipMenu0 below, while options
            // 0x08 alone match neither check.
            if (options.HasFlag(CompareOptions.ParameterCompare))
            {
                skipOptions |= CompareSkipFlags.SkipNonParameter;
            }

            // CompareToDefaults adds menu 0 skipping and SkipNonParameter as well as comparing
            // against defaults.
            if (options.HasFlag(CompareOptions.CompareToDefaults))
            {
                skipOptions |= CompareSkipFlags.SkipMenu0 | CompareSkipFlags.SkipNonParameter | CompareSkipFlags.CompareToDefault;
            }

            if (options.HasFlag(CompareOptions.SkipMenuZero))
            {
                skipOptions |= CompareSkipFlags.SkipMenu0;
            }

            try
            {
                // This order fixes the list order: configuration differences first, then top-level
                // parameters, then slots.
                ConfigurationComparison(target, source, ref diffItems);
                ParametersComparison(target, source, ref diffItems, skipOptions);
                DeviceSlotsComparsion(target, source, ref diffItems, skipOptions);
            }
            catch (Exception e)
            {
                // An exception stops the remaining stages; differences already added are kept.
                Logger.Error(e, "Comparison Error");
                result = CompareResults.Failed;
            }
            finally
            {
                // Runs even after a failure, and removes only MnemonicCaption items, not the
                // mnemonic list or tooltip categories.
                if (options.HasFlag(CompareOptions.SuppressMnemonicCaption))
                {
                    diffItems = diffItems.Where(c => c.Category != CompareCategory.MnemonicCaption).ToList();
                }

                parameters = diffItems;
            }

            return result;
        }

        /// <summary>
        /// Resolves the target file to a device and delegates; if the provider returns null, the
        /// result is Failed with an empty list. GetDevice runs outside Compare's try block, so its
        /// exceptions reach the caller.
        /// </summary>
        public static CompareResults Compare(IDevice source, IParameterFile target, out List<CompareDifference> parameters,
            CompareOptions options, IDeviceProvider deviceProvider,
            CompareRestrictions typeRestriction = CompareRestrictions.FullMatch)
        {
            parameters = new List<CompareDifference>();
            IDevice c = deviceProvider.GetDevice(target);

            if (c != null)
            {
                return Compare(source, c, out parameters, options, typeRestriction);
            }

            return CompareResults.Failed;
        }

        /// <summary>
        /// Resolves both files, each with its own GetDevice call, then delegates; if either
        /// resolves to null, the result is Failed with an empty list.
        /// </summary>
        public static CompareResults Compare(IParameterFile source, IParameterFile target,
            out List<CompareDifference> parameters, CompareOptions options, IDeviceProvider deviceProvider,
            CompareRestrictions typeRestriction = CompareRestrictions.FullMatch)
        {
            parameters = new List<CompareDifference>();
            IDevice cs = deviceProvider.GetDevice(source);
            IDevice ct = deviceProvider.GetDevice(target);

            if ((cs != null) && (ct != null))
            {
                return Compare(cs, ct, out parameters, options, typeRestriction);
            }

            return CompareResults.Failed;
        }

    }
}
