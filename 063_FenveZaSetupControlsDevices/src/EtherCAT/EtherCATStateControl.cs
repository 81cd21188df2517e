/*
 * Declares a templated control that carries an option's status, PDO-access-rate and
 * FSoE-message-rate parameters, plus the display-modes object, as dependency properties for its
 * theme template to bind to. The names match properties that EtherCATObjectViewer exposes. None of
 * them has a change callback, so the control's code does nothing with the values itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using FenveZa.Common.Devices;
using FenveZa.CommsServer;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.Setup.Controls.Devices.EtherCAT
{
    public class EtherCATStateControl : Control, INotifyPropertyChanged
    {
        /// <summary>
        /// Plain registration with a null default: the value is only stored and read back by
        /// bindings.
        /// </summary>
        public static readonly DependencyProperty EtherCATStatusParameterProperty = DependencyProperty.Register("EtherCATStatusParameter", typeof(IParameter), typeof(EtherCATStateControl), new PropertyMetadata(null));

        public static readonly DependencyProperty EtherCATPdoAccessParameterProperty = DependencyProperty.Register("EtherCATPdoAccessParameter", typeof(IParameter), typeof(EtherCATStateControl), new PropertyMetadata(null));

        public static readonly DependencyProperty EtherCatFsoeMsgsPerSecParameterProperty = DependencyProperty.Register("EtherCatFsoeMsgsPerSecParameter", typeof(IParameter), typeof(EtherCATStateControl), new PropertyMetadata(null));

        /// <summary>
        /// Holds an object-viewer item rather than a parameter.
        /// </summary>
        public static readonly DependencyProperty DisplayModesObjectProperty = DependencyProperty.Register("DisplayModesObject", typeof(ObjectViewer.ObjectBase), typeof(EtherCATStateControl), new PropertyMetadata(null));

        public ObjectViewer.ObjectBase DisplayModesObject
        {
            get { return (ObjectViewer.ObjectBase) GetValue(DisplayModesObjectProperty); }
            set { SetValue(DisplayModesObjectProperty, value); }
        }

        public IParameter EtherCatFsoeMsgsPerSecParameter
        {
            get { return (IParameter) GetValue(EtherCatFsoeMsgsPerSecParameterProperty); }
            set { SetValue(EtherCatFsoeMsgsPerSecParameterProperty, value); }
        }

        public IParameter EtherCATPdoAccessParameter
        {
            get { return (IParameter) GetValue(EtherCATPdoAccessParameterProperty); }
            set { SetValue(EtherCATPdoAccessParameterProperty, value); }
        }

        public IParameter EtherCATStatusParameter
        {
            get { return (IParameter)GetValue(EtherCATStatusParameterProperty); }
            set { SetValue(EtherCATStatusParameterProperty, value); }
        }

        static EtherCATStateControl()
        {
            // Points the default style key at this type, so WPF looks up the control's template in
            // the theme style keyed by EtherCATStateControl.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EtherCATStateControl), new FrameworkPropertyMetadata(typeof(EtherCATStateControl)));
        }

        /// <summary>
        /// Raised only through OnPropertyChanged or SetField; the dependency properties above
        /// notify bindings through WPF instead.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Assigns and raises PropertyChanged only when the value differs by the default equality
        /// comparer, returning true when it did.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
