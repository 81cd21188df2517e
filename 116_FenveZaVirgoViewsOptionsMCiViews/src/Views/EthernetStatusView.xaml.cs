/*
 * Hosts the Ethernet status display and keeps its view model tied to the Device dependency
 * property. The first Loaded creates the view model and makes it the DataContext. Later Loaded
 * events and Device changes re-point it through SetDevice. Unloaded detaches it with a null
 * device, which stops the monitors and unhooks the online event between loads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FenveZa.Devices;
using FenveZa.Virgo.Views.Options.MCiViews.ViewModels;

namespace FenveZa.Virgo.Views.Options.MCiViews.Views
{
    public partial class EthernetStatusView : UserControl
    {
        public static readonly DependencyProperty DeviceProperty =
            DependencyProperty.Register("Device", typeof(IDevice), typeof(EthernetStatusView),
            new UIPropertyMetadata(OnDeviceChanged));

        private EthernetStatusViewModel _vm;

        public EthernetStatusView()
        {
            InitializeComponent();
            Loaded += (o, e) =>
            {
                // Any exception is swallowed. If construction throws, _vm stays null and the next
                // Loaded tries again.
                try
                {
                    if (_vm == null)
                    {
                        _vm = new EthernetStatusViewModel(Device);
                        DataContext = _vm;
                    }
                    else
                    {
                        _vm.SetDevice(Device);
                    }
                }
                catch (Exception)
                {
                    // Ignore it
                }
            };
            // Detaching on unload stops the monitors and unhooks the online event; _vm is still
            // null if the first Loaded threw, so there is nothing to detach then.
            Unloaded += (o, e) => { if (_vm != null) _vm.SetDevice(null); };
        }

        public IDevice Device
        {
            get { return (IDevice)GetValue(DeviceProperty); }
            set { SetValue(DeviceProperty, value); }
        }

        private static void OnDeviceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var plc = d as EthernetStatusView;
            if (plc != null)
            {
                // Before the first Loaded the DataContext holds no EthernetStatusViewModel, so a
                // Device change at that point is only picked up when Loaded reads Device.
                var viewModel = plc.DataContext as EthernetStatusViewModel;
                if (viewModel != null) viewModel.SetDevice(e.NewValue as IDevice);
            }
        }
    }
}
