/*
 * WPF code-behind hosting the block diagram control. When a data context arrives, it binds Device
 * one-way, CurrentMenu two-way and SelectedParameter one-way-to-source to the view model, and
 * passes the diagram control to the view model's context tab manager. A device change is forwarded
 * to the diagram and moves the configuration-state subscription from the old device to the new
 * one. CurrentMenu drives DisplayMenu, and navigation inside the diagram writes CurrentMenu back.
 * A communications error that persists for three seconds hides the diagram host, and the next
 * state notification shows it again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FenveZa.Common.Utils;
using System.Windows.Threading;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Virgo.Common.DriveControls.Common;

namespace FenveZa.Virgo.UI.Views.Common.BlockDiagrams.Views
{
	/// <summary>
	/// Interaction logic for MainView.xaml
	/// </summary>
	public partial class MainView : UserControl, IDisposable
	{
		public static readonly DependencyProperty DeviceProperty = DependencyProperty.Register(
			"Device",
			typeof(IDevice),
			typeof(MainView),
			new UIPropertyMetadata(null, OnDeviceChanged));

		public static readonly DependencyProperty CurrentMenuProperty = DependencyProperty.Register(
			"CurrentMenu",
			typeof(int),
			typeof(MainView),
			new UIPropertyMetadata(-1, OnCurrentMenuChanged));

		public static readonly DependencyProperty SelectedParameterProperty = DependencyProperty.Register(
			"SelectedParameterProperty",
			typeof(IParameter),
			typeof(MainView),
			new UIPropertyMetadata(null));

		public IDevice Device
		{
			get => (IDevice)GetValue(DeviceProperty);
			set => SetValue(DeviceProperty, value);
		}

		public int CurrentMenu
		{
			get => (int)GetValue(CurrentMenuProperty);
			set => SetValue(CurrentMenuProperty, value);
		}

		public IParameter SelectedParameter
		{
			get => (IParameter)GetValue(SelectedParameterProperty);
			set => SetValue(SelectedParameterProperty, value);
		}

		public MainView()
		{
			InitializeComponent();

			DataContextChanged += OnDataContextChanged;

			blockDiagram.DiagramChanged += OnDiagramChanged;
			blockDiagram.ParameterSelected += OnParameterSelected;
		}

		/// <summary>
		/// WPF calls this only when the value actually changes. It subscribes the new device, then
		/// unsubscribes the old one, so only the current device's state changes reach this view.
		/// </summary>
		private static void OnDeviceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MainView m = (MainView)d;
			IDevice device = e.NewValue as IDevice;
			m.blockDiagram.Device = device;

			if (device != null)
			{
				device.ConfigurationStateChanged += m.OnDeviceConfigurationStateChanged;
			}

			if (e.OldValue is IDevice d1)
			{
				d1.ConfigurationStateChanged -= m.OnDeviceConfigurationStateChanged;
			}
		}

		/// <summary>
		/// True while the host is hidden because of a communications error.
		/// </summary>
		private bool _commsLost = false;
		/// <summary>
		/// Non-null while a three-second wait for a persisting error is pending.
		/// </summary>
		DispatcherTimer _commsLostTimer = null;

		private void OnDeviceConfigurationStateChanged(ConfigurationState state)
		{
			// Only a fresh error with no pending timer starts the wait. Any other call with a
			// pending timer or a hidden host, including a repeated error, goes to the else branch:
			// it cancels the timer and shows the host again. For example, an error at 0 s followed
			// by no further notifications hides the host at 3 s.
			if (state == ConfigurationState.CommunicationsError && !_commsLost && _commsLostTimer == null)
			{
				_commsLostTimer = new DispatcherTimer(System.Windows.Threading.DispatcherPriority.Normal)
				{
					Interval = TimeSpan.FromSeconds(3)
				};

				// The timer is stopped after the first tick, and clearing the field lets the
				// next error state start a new timer.
				_commsLostTimer.Tick += (object o, EventArgs e) =>
				{
					((DispatcherTimer)o).Stop();
					_commsLostTimer = null;

					// The device state is checked again at tick time, so an error that cleared
					// without a notification does not hide the host.
					if (Device != null && Device.ConfigurationState == ConfigurationState.CommunicationsError)
					{
						_commsLost = true;
						this.WinFormsHost.Visibility = Visibility.Hidden;
					}
						
				};

				_commsLostTimer.Start();
			}
			else if(_commsLostTimer != null || _commsLost)
			{
				_commsLostTimer?.Stop();
				_commsLostTimer = null;
				_commsLost = false;
				this.WinFormsHost.Visibility = Visibility.Visible;
			}
		}

		private static void OnCurrentMenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((MainView)d).blockDiagram.DisplayMenu((int)e.NewValue);
		}

		/// <summary>
		/// Writing CurrentMenu pushes the diagram's menu through the two-way binding to the view
		/// model. Requerying commands lets command availability reflect the new diagram.
		/// </summary>
		private void OnDiagramChanged(object sender, EventArgs e)
		{
			CurrentMenu = blockDiagram.CurrentMenu;
			System.Windows.Input.CommandManager.InvalidateRequerySuggested();
		}

		private void OnParameterSelected(object sender, IParameter parameter)
		{
			this.SelectedParameter = parameter;
		}

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (e.NewValue != null)
			{
				// Gives the ribbon context tabs access to this diagram control.
				if (e.NewValue is ViewModels.MainViewModel viewModel)
				{
					viewModel.ContextTabManager.BlockDiagramWinFormsHost = blockDiagram;
				}

				// Bindings are built against the new data context directly so that they follow
				// each data context change.
				var deviceBinding = new System.Windows.Data.Binding("Device")
				{
					Mode = System.Windows.Data.BindingMode.OneWay,
					Source = this.DataContext
				};
				this.SetBinding(DeviceProperty, deviceBinding);

				var currentMenuBinding = new System.Windows.Data.Binding("CurrentMenu")
				{
					Mode = System.Windows.Data.BindingMode.TwoWay,
					Source = this.DataContext
				};
				this.SetBinding(CurrentMenuProperty, currentMenuBinding);

				var selectedParameterBinding = new System.Windows.Data.Binding("SelectedParameter")
				{
					Mode = System.Windows.Data.BindingMode.OneWayToSource,
					Source = this.DataContext
				};
				this.SetBinding(SelectedParameterProperty, selectedParameterBinding);
			}
			else
			{
				// A null data context removes all three bindings from this control.
				System.Windows.Data.BindingOperations.ClearAllBindings(this);
			}
		}

		#region IDisposable Members

		/// <summary>
		/// Dispose this instance
		/// </summary>
		public void Dispose()
		{
			// Disposes the host before the diagram control it contains.
			WinFormsHost?.Dispose();
			blockDiagram?.Dispose();
		}
		#endregion
	}
}
