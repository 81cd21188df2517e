/*
 * Copies user-modified parameter values from an online device tree onto the matching offline one.
 * The public CopyChangedValues handles the top-level drive and then each occupied slot. A chain of
 * private overloads descends device → menu → parameter, and at each level it follows only items
 * flagged as modified by the user. Targets are matched by slot number, menu number or parameter
 * identifier. A missing or mismatched target is logged as a warning and only that branch is
 * skipped. The parameter level is the only place that writes, assigning the source Value to the
 * target.
 */
using FenveZa.Common.Utils.General;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using NLog;
using System.Linq;

namespace FenveZa.Virgo.Project.Drives.Online
{
    /// <summary>
    /// This class locates parameter values which have changed on the online drive and makes 
    /// the corresponding changes to the offline drive
    /// </summary>
    internal class OfflineValueResolver
    {
        private readonly IDevice _onlineDrive;
        private readonly IDevice _offlineDrive;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Both drives are required up front so later code can use the fields without null checks.
        /// </summary>
        public OfflineValueResolver(IDevice onlineDrive, IDevice offlineDrive)
        {
            Requires.NotNull(onlineDrive, "onlineDrive");
            Requires.NotNull(offlineDrive, "offlineDrive");
            _onlineDrive = onlineDrive;
            _offlineDrive = offlineDrive;
        }

        /// <summary>
        /// This method copies changed parameter values from the online drive to the offline one
        /// </summary>
        public void CopyChangedValues()
        {
            Logger.Info("Copying changed parameter values from '{0}' ({1}) to '{2}' ({3})",
                        _onlineDrive.DisplayName, _onlineDrive.OnlineState, _offlineDrive.DisplayName, _offlineDrive.OnlineState);

            // The top-level drive is copied only when it is itself flagged. The slot loop below
            // runs either way, so a modified option device is still handled under an unmodified
            // drive.
            if (_onlineDrive.IsModifiedByUser)
            {
                Logger.Info("Resolving parameters for drive {0}", _onlineDrive.Classifier.DeviceName);
                CopyChangedValues(_onlineDrive, _offlineDrive);
            }
            // Empty online slots are skipped. The offline counterpart is found by the same slot
            // number, not by position.
            foreach (var onlineSubDrive in _onlineDrive.Slots.Where(s => s.Device != null))
            {
                if (onlineSubDrive.Device.IsModifiedByUser)
                {
                    var offlineSubDrive = _offlineDrive.Slot(onlineSubDrive.Number);
                    // A slot missing offline skips just that slot, and the loop carries on with
                    // the rest.
                    if (offlineSubDrive == null)
                    {
                        Logger.Warn("Slot {0} exists on online drive but not on offline drive", onlineSubDrive.Number);
                        continue;
                    }

                    Logger.Info("Resolving parameters for option {0} on slot {1}",
                                onlineSubDrive.Device.Classifier.DeviceName, onlineSubDrive.Number);
                    // offlineSubDrive.Device may be null for an empty offline slot; the device
                    // overload returns quietly in that case.
                    CopyChangedValues(onlineSubDrive.Device, offlineSubDrive.Device);
                }
            }
        }

        private static void CopyChangedValues(IDevice sourceDevice, IDevice targetDevice)
        {
            if (sourceDevice == null || targetDevice == null)
            {
                return;
            }
            
            // Devices must share a classifier DeviceName. For example, slot 2 holding different
            // option modules online and offline is left untouched.
            if (sourceDevice.Classifier.DeviceName != targetDevice.Classifier.DeviceName)
            {
                Logger.Warn("Cannot amend parameter values because source and target devices have different classifiers, source is {0}, target is {1}",
                            sourceDevice.Classifier.DeviceName, targetDevice.Classifier.DeviceName);
                return;
            }

            foreach (IMenu sourceMenu in sourceDevice.Menus)
            {
                if (sourceMenu.IsModifiedByUser)
                {
                    // Menu may return null; the menu overload logs that and returns.
                    IMenu targetMenu = targetDevice.Menu(sourceMenu.Number);
                    CopyChangedValues(sourceMenu, targetMenu);
                }
            }
        }

        private static void CopyChangedValues(IMenu sourceMenu, IMenu targetMenu)
        {
            Logger.Info("Resolving parameters for menu {0} ({1})", sourceMenu.Number, sourceMenu.Caption);
            if (targetMenu == null)
            {
                Logger.Warn("Cannot amend parameter values because target menu {0} was not found", sourceMenu.Number);
                return;
            }
            // The number check catches a lookup that returned a different menu than the one
            // requested.
            if (sourceMenu.Number != targetMenu.Number)
            {
                Logger.Warn("Cannot amend parameter values because of mis-match in menu numbers. Source is {0} but target is {1}", sourceMenu.Number, targetMenu.Number);
                return;
            }

            foreach (IParameter sourceParameter in sourceMenu.Parameters)
            {
                // The parameter flag is ModifiedByUser, whereas devices and menus use
                // IsModifiedByUser.
                if (sourceParameter.ModifiedByUser)
                {
                    IParameter targetParameter = targetMenu.Parameter(sourceParameter.Number);
                    CopyChangedValues(sourceParameter, targetParameter);
                }
            }
        }

        private static void CopyChangedValues(IParameter sourceParameter, IParameter targetParameter)
        {
            if (targetParameter == null)
            {
                Logger.Warn("Cannot amend parameter value because offline parameter {0} was not found", sourceParameter.Identifier);
                return;
            }
            if (sourceParameter.Identifier != targetParameter.Identifier)
            {
                Logger.Warn("Cannot amend parameter value because of mis-match in parameter identifiers. Source is {0} but target is {1}", sourceParameter.Identifier, targetParameter.Identifier);
                return;
            }

            // Logged before the assignment so the old target value is recorded alongside the new
            // one.
            Logger.Info("Amending parameter {0} ({1}) from {2} to {3}", targetParameter.Identifier, targetParameter.Caption, targetParameter.Value, sourceParameter.Value);
            targetParameter.Value = sourceParameter.Value;
        }
    }
}
