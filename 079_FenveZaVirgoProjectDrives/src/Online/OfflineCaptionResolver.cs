/*
 * Copies user-edited parameter captions (main and keypad) from an online drive to an offline
 * drive: first for the drives themselves, then for each option module fitted in a slot. The public
 * method pairs each occupied online slot with the offline slot of the same number and passes each
 * pair to the static worker. The worker skips the pair when the classifier device names differ. It
 * then visits only user-modified parameters inside user-modified menus other than menu 0. For each
 * caption property the source marks overridable, it copies the overridden text or writes an empty
 * string to the target.
 */
using FenveZa.Common.Utils.General;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Properties;
using FenveZa.Slots;
using System.Linq;
using NLog;
namespace FenveZa.Virgo.Project.Drives.Online
{
    internal class OfflineCaptionResolver
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly IDevice _onlineDrive;
        private readonly IDevice _offlineDrive;

        public OfflineCaptionResolver(IDevice onlineDrive, IDevice offlineDrive)
        {
            // Both devices are checked here because the public CopyChangedCaptions reads their
            // names and slots without checking them again.
            Requires.NotNull(onlineDrive, "onlineDrive");
            Requires.NotNull(offlineDrive, "offlineDrive");
            _onlineDrive = onlineDrive;
            _offlineDrive = offlineDrive;
        }

        /// <summary>
        /// For each Drive & Module, for each parameter that has been edited by a user, 
        /// update Displayed, Displayed Large, and Keypad captions for standard text parameters.
        /// </summary>
        public void CopyChangedCaptions()
        {
            Logger.Info("Copying edited parameter captions from '{0}' ({1}) to '{2}' ({3})", _onlineDrive.DisplayName, _onlineDrive.OnlineState, _offlineDrive.DisplayName, _offlineDrive.OnlineState);
            // The drive-level captions are handled before any slot modules.
            CopyChangedCaptions(_onlineDrive, _offlineDrive);

            // Slots without a fitted device are skipped; online and offline slots are matched by
            // slot number, not by position in the list.
            foreach (var onlineSlot in _onlineDrive.Slots.Where(s => s.Device != null))
            {
                var offlineSlot = _offlineDrive.Slot(onlineSlot.Number);
                // A slot missing on the offline side is logged and skipped, so the remaining slots
                // are still processed.
                if (offlineSlot == null)
                {
                    Logger.Warn("Slot {0} exists on online drive but not on offline drive", onlineSlot.Number);
                    continue;
                }

                Logger.Info("Copying edited parameter captions for option {0} on slot {1}", onlineSlot.Device.Classifier.DeviceName, onlineSlot.Number);
                // An offline slot that exists but holds no device gives a null target, and the
                // worker then returns without doing anything.
                CopyChangedCaptions(onlineSlot.Device, offlineSlot.Device);
            }
        }

        /// <summary>
        /// For each menu in the source device, for each parameter that has been edited by a user,
        /// update Displayed, Displayed Large, and Keypad captions for standard text parameters.
        /// </summary>
        private static void CopyChangedCaptions(IDevice sourceDevice, IDevice targetDevice)
        {
            if (sourceDevice == null || targetDevice == null)
                return;

            // Matching is by device-name string only, so a slot whose module type changed between
            // the two drives keeps its offline captions unchanged.
            if (sourceDevice.Classifier.DeviceName != targetDevice.Classifier.DeviceName)
            {
                Logger.Warn("Cannot amend parameter captions because source and target devices have different classifiers, source is {0}, target is {1}", sourceDevice.Classifier.DeviceName, targetDevice.Classifier.DeviceName);
                return;
            }

            foreach (var menu in sourceDevice.Menus.Where(m => m.Number != 0 && m.IsModifiedByUser))
            {
                foreach (var parameter in menu.Parameters.Where(p => p.ModifiedByUser))
                {
                    var mainCaptionProperty = parameter.Property("Caption");
                    if (mainCaptionProperty != null && mainCaptionProperty.Overridable) // only override if mainCaptionProperty is supported by this device.
                    {
                        var targetParameter = targetDevice.Parameter(parameter.MenuNumber, parameter.Number);
                        // Nothing is written when the captions already match, even if the source
                        // is not overridden. For example, a target override "Ref 1" stays if the
                        // source caption also reads "Ref 1".
                        if (targetParameter != null && targetParameter.Caption != parameter.Caption)
                        {
                            // If the source caption is overridden with "Speed Ref" and the target
                            // shows "Ref 1", the target becomes "Speed Ref". If the source is not
                            // overridden, the target is set to an empty string; the log calls this
                            // restoring the default caption.
                            if (mainCaptionProperty.Overridden)
                            {
                                Logger.Info("Amending main caption on parameter {0} from '{1}' to '{2}'", targetParameter.Identifier, targetParameter.Caption, parameter.Caption);
                                targetParameter.Caption = parameter.Caption;
                            }
                            else
                            {
                                Logger.Info("Amending main caption on parameter {0} from '{1}' to the default caption '{2}'", targetParameter.Identifier, targetParameter.Caption, parameter.Caption);
                                targetParameter.Caption = string.Empty;
                            }
                        }
                    }

                    // The keypad caption is checked on its own, so a parameter may have its main
                    // caption, its keypad caption, both, or neither updated.
                    var keypadCaptionProperty = parameter.Property("Keypad");
                    if (keypadCaptionProperty != null && keypadCaptionProperty.Overridable) // only override if keypadCaptionProperty is supported by this device.
                    {
                        var targetParameter = targetDevice.Parameter(parameter.MenuNumber, parameter.Number);
                        if (targetParameter != null && targetParameter.Keypad != parameter.Keypad)
                        {
                            if (keypadCaptionProperty.Overridden)
                            {
                                Logger.Info("Amending keypad caption on parameter {0} from '{1}' to '{2}'", targetParameter.Identifier, targetParameter.Keypad, parameter.Keypad);
                                targetParameter.Keypad = parameter.Keypad;
                            }
                            else
                            {
                                Logger.Info("Amending keypad caption on parameter {0} from '{1}' to the default caption '{2}'", targetParameter.Identifier, targetParameter.Keypad, parameter.Keypad);
                                targetParameter.Keypad = string.Empty;
                            }
                        }
                    }
                }
            }
        }
    }
}
