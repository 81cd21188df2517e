namespace FenveZa.SDK.Extensions.Controls
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using Connect.Extensions;
    using GuidedSetup.Factories;

    /// <summary>
    /// Base of the SDK controls a Connect view places in its XAML: the view binds its host, its
    /// settings and its parameter model factory, and the control hears of each through
    /// PropertyChanged.
    /// </summary>
    public abstract class BaseControl : Control, INotifyPropertyChanged
    {
        public static readonly DependencyProperty ConnectViewHostProperty =
            DependencyProperty.Register(nameof(ConnectViewHost), typeof(IConnectViewHost3), typeof(BaseControl),
                new PropertyMetadata(null, OnBasePropertyChanged));

        public static readonly DependencyProperty SettingsProviderProperty =
            DependencyProperty.Register(nameof(SettingsProvider), typeof(ISettingsProvider), typeof(BaseControl),
                new PropertyMetadata(null, OnBasePropertyChanged));

        public static readonly DependencyProperty ParameterModelFactoryProperty =
            DependencyProperty.Register(nameof(ParameterModelFactory), typeof(IParameterModelFactory), typeof(BaseControl),
                new PropertyMetadata(null, OnBasePropertyChanged));

        public event PropertyChangedEventHandler PropertyChanged;

        public IConnectViewHost3 ConnectViewHost
        {
            get => (IConnectViewHost3)GetValue(ConnectViewHostProperty);
            set => SetValue(ConnectViewHostProperty, value);
        }

        public ISettingsProvider SettingsProvider
        {
            get => (ISettingsProvider)GetValue(SettingsProviderProperty);
            set => SetValue(SettingsProviderProperty, value);
        }

        public IParameterModelFactory ParameterModelFactory
        {
            get => (IParameterModelFactory)GetValue(ParameterModelFactoryProperty);
            set => SetValue(ParameterModelFactoryProperty, value);
        }

        /// <summary>
        /// The device of the host; null until a host is set.
        /// </summary>
        public IConnectDevice ConnectDevice => ConnectViewHost?.Device;

        private static void OnBasePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (BaseControl)d;
            control.PropertyChanged?.Invoke(control, new PropertyChangedEventArgs(e.Property.Name));
        }
    }
}
