/*
 * Code-behind that creates the EthernetStatusViewModel from the Device dependency property on the
 * first load. On later loads it rebinds to the current device. It detaches on unload so monitoring
 * and event hooks are released while the control is out of the visual tree.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FenveZa.Virgo.Views.Options.MCi210Views.ViewModels;
using FenveZa.Devices;

namespace FenveZa.Virgo.Views.Options.MCi210Views.Views
{
    public partial class EthernetStatusView : UserControl
    {
        private EthernetStatusViewModel _vm;

        public EthernetStatusView()
        {
            InitializeComponent();
            // Loaded can fire more than once. The first time creates the view model and sets it as
            // DataContext; later times reuse it with the current Device.
            Loaded += (o, e) =>
                        {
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
                            catch (Exception) { }
                        };

            Unloaded += (o, e) =>
                          {
                              // SetDevice(null) stops the monitors and unsubscribes from the
                              // device. The next Loaded reattaches the view model.
                              if (_vm != null)
                              {
                                  _vm.SetDevice(null);
                              }
                          };
        }

        public IDevice Device
        {
            get { return (IDevice)GetValue(DeviceProperty); }
            set { SetValue(DeviceProperty, value); }
        }

        public static readonly DependencyProperty DeviceProperty =
            DependencyProperty.Register("Device", typeof(IDevice), typeof(EthernetStatusView),
                                        new UIPropertyMetadata(OnDeviceChanged));

        /// <summary>
        /// The change is forwarded only when DataContext is already an EthernetStatusViewModel.
        /// Before the first Loaded, the Loaded handler picks up the device instead.
        /// </summary>
        private static void OnDeviceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = d as EthernetStatusView;
            if (view != null)
            {
                var viewmodel = view.DataContext as EthernetStatusViewModel;
                if (viewmodel != null)
                {
                    viewmodel.SetDevice(e.NewValue as IDevice);
                }
            }
        }
    }
}
