/*
 * Tree item under a slot that gives whatever device sits in the slot a fresh OptionViewData
 * launch-command child. It does this once in the constructor, and again whenever the slot raises
 * PropertyChanged for "Device", using a weak event listener. Each pass first removes an existing
 * IViewLaunchCommandProvider child from the slot's current device, then adds a new one.
 */
using System.ComponentModel;
using FenveZa.Common.Utils.General;
using FenveZa.Common.Utils.Weak;
using FenveZa.Core.Data;
using FenveZa.Services.UI.Views;
using FenveZa.Slots;

namespace FenveZa.Virgo.Project.BasicFeatures.DriveViews
{
    public class SlotViewData : CTItem
    {
        private readonly WeakEventListener<ISlot, object, PropertyChangedEventArgs> _slotWeakListener;

        /// <summary>
        /// Initializes a new instance of the <see cref="SlotViewData"/> class.
        /// </summary>
        /// <param name="slot">The slot being hosted.</param>
        public SlotViewData(ISlot slot)
        {
            Requires.NotNull(slot, "slot");
            _slotWeakListener = new WeakEventListener<ISlot, object, PropertyChangedEventArgs>(slot);
            _slotWeakListener.OnEventAction += OnSlotPropertyChanged;
            slot.PropertyChanged += _slotWeakListener.OnEvent;
            AddLaunchCommandProvider(slot);
        }

        private void OnSlotPropertyChanged(ISlot slot, object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Device")
            {
                AddLaunchCommandProvider(slot);
            }
        }

        private static void RemoveLaunchCommandProvider(ISlot slot)
        {
            var ctItem = slot.Device as CTItem;
            if (ctItem == null)
            {
                return;
            }

            var launchCommandData = ctItem.GetChild<IViewLaunchCommandProvider>() as CTItem;
            if (launchCommandData == null)
            {
                return;
            }

            ctItem.RemoveChild(launchCommandData);
        }

        private void AddLaunchCommandProvider(ISlot slot)
        {
            // Removing first keeps a device from gaining a second provider when the handler fires
            // again for the same device. Only the slot's current device is checked, not one that
            // has left the slot.
            RemoveLaunchCommandProvider(slot);
            if (slot.Device != null)
            {
                var ctItem = slot.Device as CTItem;
                if (ctItem != null)
                {
                    var launchCommandData = new OptionViewData(slot.Device);
                    ctItem.AddChild(launchCommandData);
                }
            }
        }
    }
}
