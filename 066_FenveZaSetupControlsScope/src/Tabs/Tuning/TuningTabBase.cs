/*
 * Abstract base for tuning tabs bound to one device. At construction it subscribes to
 * configuration-state events and, for drives, slot-change events, and turns them into two
 * overridable hooks, OnConfigurationChanged and OnSlotChanged. Dispose undoes those subscriptions
 * and asks the device to clear monitoring registered with this tab.
 */
using System.Windows;

namespace FenveZa.Setup.Controls.Scope.Tabs.Tuning
{
    using Devices = FenveZa.Devices;

    public abstract class TuningTabBase: ScopeTab
    {
        static TuningTabBase()
        {
            // Derived tabs that do not override this metadata share the theme style keyed by
            // TuningTabBase.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TuningTabBase), new FrameworkPropertyMetadata(typeof(TuningTabBase)));
        }

        protected TuningTabBase(Devices.IDevice device)
        {
            // The device must not be null, since the subscription below dereferences it at once.
            Device = device; 
            Device.ConfigurationStateChanged+=OnDeviceOnConfigurationStateChanged;
            var drive = device as Devices.IDrive;
            if (drive != null)
            {
                drive.SlotChanged += OnSlotChanged;
            }
        }

        public Devices.IDevice Device { get; }

        protected virtual void OnConfigurationChanged()
        {
            
        } 
        
        protected virtual void OnSlotChanged(int slot, Devices.IOption oldOption, Devices.IOption newOption )
        
        {
            
        }
        
        public override void Dispose()
        {
            if (Device != null)
            {
                Device.ConfigurationStateChanged-=OnDeviceOnConfigurationStateChanged;
                Device.ClearMonitoring(this);
                var drive = Device as Devices.IDrive;
                if (drive != null)
                {
                    drive.SlotChanged -= OnSlotChanged;
                }
            }
            base.Dispose();
        }

        private void OnDeviceOnConfigurationStateChanged(Devices.ConfigurationState state)
        {
            // Only a model update reaches OnConfigurationChanged; other configuration states are
            // ignored.
            if (state == Devices.ConfigurationState.ConfigModelUpdated)
            {
                OnConfigurationChanged();
            }
        }

        private void OnSlotChanged(object sender, Devices.SlotChangedEventArgs e)
        {
            // Unpacks the event arguments into the virtual overload so derived tabs get the slot
            // number and both options directly.
            OnSlotChanged(e.SlotNumber,e.OldOption, e.NewOption);
        }
    }
}
