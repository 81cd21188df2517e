/*
 * Represents one option slot of a drive and owns its four slot properties, all bound to the slot's
 * setup menu. When the slot classifier reports a new classifier, the option is rebuilt as a basic
 * device and the option status and program monitors are refreshed at once. Refresh, called from
 * DriveConnection, also recomputes visibility and slot type from the drive's basic device. Dispose
 * removes the classifier subscription.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Connections
{
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;
    using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties;
    using FenveZa.Connect.Views.ProjectOverview.Events;
    using FenveZa.Core;
    using FenveZa.Devices;
    using FenveZa.Services.Devices;
    using FenveZa.Slots;
    using global::FenveZa.Connection;
    using NLog;
    
    internal class SlotConnection : IDisposable
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        [Import]
        private IDeviceManager _deviceManager;

        internal SlotConnection(int slotNumber)
        {
            IoC.SatisfyImports(this);
            SlotNumber = slotNumber;

            // Slots 1, 2 and 3 map to menus 15, 16 and 17, and slot 4 maps to 24; any other number
            // gives 0.
            int setupMenuNumber = GetSetupMenuNumber();
            ConnectedSlotClassifier = new ConnectedSlotClassifier(setupMenuNumber, slotNumber);
            ConnectedSlotFirmware = new ConnectedSlotFirmware(setupMenuNumber, slotNumber);
            ConnectedOptionStatus = new ConnectedOptionStatus(setupMenuNumber, slotNumber);
            ConnectedOptionProgram = new ConnectedOptionProgram(setupMenuNumber, slotNumber);

            // Subscribed here and removed in Dispose, so the slot reacts to option changes between
            // full drive refreshes.
            ConnectedSlotClassifier.ClassifierChanged += OnConnectedSlotClassifier_ClassifierChanged;
        }

        public int SlotNumber { get; }

        public bool IsVisible { get; private set; }

        public SlotType SlotType { get; private set; }
        internal ConnectedSlotClassifier ConnectedSlotClassifier { get; }
        internal ConnectedSlotFirmware ConnectedSlotFirmware { get; }
        internal ConnectedOptionStatus ConnectedOptionStatus { get; }
        internal ConnectedOptionProgram ConnectedOptionProgram { get; }

        public void Dispose()
        {
            if (ConnectedSlotClassifier != null)
            {
                ConnectedSlotClassifier.ClassifierChanged -= OnConnectedSlotClassifier_ClassifierChanged;
            }
        }

        internal void Refresh(IConnection connection, IDevice basicDrive, IDevice basicOption)
        {
            // A slot that the drive definition lacks gives null, which reads as not visible with
            // type Empty.
            ISlot thisSlot = basicDrive.Slot(SlotNumber);
            IsVisible = IsSlotVisible(thisSlot);
            SlotType = thisSlot?.SlotType ?? SlotType.Empty;

            ConnectedOptionStatus.Refresh(basicOption);
            ConnectedOptionProgram.Refresh(basicOption);
        }

        private int GetSetupMenuNumber()
        {
            int setupMenuNumber = 0;
            switch (SlotNumber)
            {
                case 1:
                    setupMenuNumber = 15;
                    break;
                case 2:
                    setupMenuNumber = 16;
                    break;
                case 3:
                    setupMenuNumber = 17;
                    break;
                case 4:
                    setupMenuNumber = 24;
                    break;
            }

            return setupMenuNumber;
        }

        private bool IsSlotVisible(ISlot slot)
        {
            if (slot == null)
            {
                return false;
            }

            // Onboard and built-in slots are always shown; a compatible slot is shown only when it
            // lists at least one required entry; empty and unknown types are hidden.
            switch (slot.SlotType)
            {
                case SlotType.Onboard:
                case SlotType.BuiltIn:
                    return true;
                case SlotType.Compatible:
                    return slot.Required.Any();
                case SlotType.Empty:
                default:
                    return false;
            }
        }

        private void OnConnectedSlotClassifier_ClassifierChanged(object sender, ClassifierChangedEventArgs e)
        {
            // A cleared classifier yields a null option, which clears the option program monitor.
            var basicOption = e.Classifier != null
                ? _deviceManager.CreateBasicDevice(e.Classifier)
                : null;

            // Flags the firmware property when the new option belongs to one classifier group.
            ConnectedSlotFirmware.HasAppsOption = Products.IsOneOf(e.Classifier, new[] { 65840, 65844 });

            ConnectedOptionStatus.Refresh(basicOption);
            ConnectedOptionProgram.Refresh(basicOption);
        }
    }
}
