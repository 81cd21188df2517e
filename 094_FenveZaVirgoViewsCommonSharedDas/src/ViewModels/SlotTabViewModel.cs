/*
 * Shows one slot of a drive as a dashboard tab, taking its title, subtitle and image from the
 * device in the slot. The dashboard view finder supplies the tab's homepage view model. That
 * homepage and the context menu are rebuilt whenever the slot's Device property changes. View
 * lifecycle calls go to the homepage before the base class handles them. The context menu offers
 * move up, move down and remove only for non-motor slots that hold a device.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Utils.General;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Slots;
using FenveZa.Virgo.Views.Common.SharedDashboard.Strings;

namespace FenveZa.Virgo.Views.Common.SharedDashboard.ViewModels
{
    public class SlotTabViewModel : DashboardTabViewModel
    {
        private readonly IDashboardDeviceViewFinder _dashboardViewFinder;
        private readonly IDevice _drive;
        private readonly ISlot _slot;

        /// <summary>
        /// Drive and slot must be non-null. The homepage is resolved here first, and later Device
        /// changes on the slot rebuild it through OnSlot_PropertyChanged.
        /// </summary>
        public SlotTabViewModel(IDevice drive, ISlot slot, IDashboardDeviceViewFinder dashboardViewFinder)
            : base(DeviceType.UnknownDevice)
        {
            Requires.NotNull(drive, nameof(drive));
            Requires.NotNull(slot, nameof(slot));

            _drive = drive;
            _slot = slot;
            _dashboardViewFinder = dashboardViewFinder;
            UpdateHomepage();
            Slot.PropertyChanged += OnSlot_PropertyChanged;
        }

        public IDevice Drive => _drive;
        public ISlot Slot => _slot;

        /// <summary>
        /// The selection is always the slot, and assignments are ignored.
        /// </summary>
        public override object CurrentSelection
        {
            get => Slot;
            set { }
        }

        protected override void UpdateTabProperties()
        {
            Title = GetSlotTitle();
            SubTitle = GetSlotSubtitle();
            ImageUri = GetImageUri();
        }

        public override void OnViewActivated()
        {
            // Exceptions from the homepage are logged and swallowed so the base activation still
            // runs; the deactivate, close and closing handlers below follow the same pattern.
            var viewEvents = HomepageViewModel as IViewEvents;
            if (viewEvents != null)
            {
                try
                {
                    viewEvents.OnViewActivated();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }

            base.OnViewActivated();
        }

        public override void OnViewDeactivated()
        {
            var viewEvents = HomepageViewModel as IViewEvents;
            if (viewEvents != null)
            {
                try
                {
                    viewEvents.OnViewDeactivated();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }

            base.OnViewDeactivated();
        }

        public override void OnViewClosed()
        {
            if (Slot != null)
            {
                // Detaching here stops a slot that outlives this tab from calling back into it
                // after the view is closed.
                Slot.PropertyChanged -= OnSlot_PropertyChanged;
            }
            var viewEvents = HomepageViewModel as IViewEvents;
            if (viewEvents != null)
            {
                try
                {
                    viewEvents.OnViewClosed();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }

            base.OnViewClosed();
        }

        public override void OnViewClosing(ViewClosingEventArgs args)
        {
            var viewEvents = HomepageViewModel as IViewEvents;
            if (viewEvents != null)
            {
                try
                {
                    viewEvents.OnViewClosing(args);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }

            base.OnViewClosing(args);
        }

        private string GetSlotTitle()
        {
            if (Slot.Device != null)
            {
                return Slot.Device.Classifier.DeviceName;
            }

            return SR.EmptySlotTitle;
        }

        private string GetSlotSubtitle()
        {
            // Only option slots show a subtitle, which is their caption; every other slot type
            // gets an empty string.
            if (Slot.SlotType.Equals(SlotType.Option))
            {
                return Slot.Caption;
            }
            else
            {
                return string.Empty;
            }
        }

        private Uri GetImageUri()
        {
            if (Slot.Device == null || string.IsNullOrEmpty(Slot.Device.Image))
            {
                return null;
            }

            // The image string is passed unchanged, so it must be an absolute URI; a relative path
            // makes the Uri constructor throw.
            return new Uri(Slot.Device.Image);
        }

        private void OnSlot_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ISlot.Device))
            {
                UpdateHomepage();
                InvalidateContextMenu();
                // When the slot has just become empty, the menu is invalidated but not refilled.
                if (sender is ISlot slot && slot.Device != null)
                {
                    PopulateContextMenu();
                }
            }
        }

        private void UpdateHomepage() => HomepageViewModel = _dashboardViewFinder.FindDashboardView(Drive, Slot);

        /// <summary>
        /// A missing slot is reported as -1.
        /// </summary>
        public override int SlotNumber => Slot?.Number ?? -1;

        protected override IEnumerable<ICommand> BuildContextMenuItems()
        {
            // Motor slots and empty slots get no menu, signalled by null rather than an empty
            // sequence.
            if (_slot.SlotType == SlotType.Motor || Slot.Device == null)
            {
                return null;
            }

            // Commands are looked up by registered name in the shared command manager, and the
            // array order sets the menu order: move up, move down, then remove.
            var commandManager = IoC.GetInstance<ICommandManager>();

            var moveUpOptionModuleCommand = commandManager.GetCommandByName("MoveUpOptionModuleCommand");
            var moveDownOptionModuleCommand = commandManager.GetCommandByName("MoveDownOptionModuleCommand");
            var removeOptionModuleInProjectCommand = commandManager.GetCommandByName("RemoveOptionModuleInProjectCommand");

            return new[] { moveUpOptionModuleCommand, moveDownOptionModuleCommand, removeOptionModuleInProjectCommand };
        }
    }
}
