/*
 * Exposes a control-word object, an override parameter and a display-modes object as WPF
 * dependency properties on a lookless control, so a style can bind to them. None of the three
 * registers a change callback, so setting one only stores the value and the class adds no logic of
 * its own. It also carries an INotifyPropertyChanged event with a SetField helper for plain
 * field-backed properties.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using FenveZa.Parameters;
namespace FenveZa.Setup.Controls.Devices.EtherCAT
{
    using ObjectViewer;

    public class EtherCATControlWordControl : Control, INotifyPropertyChanged
    {
        /// <summary>
        /// All three properties default to null and have no change callback or coercion, so
        /// anything bound to them must handle an unset value.
        /// </summary>
        public static readonly DependencyProperty ControlWordObjectProperty =
            DependencyProperty.Register(nameof(ControlWordObject), typeof(ObjectBase), typeof(EtherCATControlWordControl), new PropertyMetadata(null));

        public static readonly DependencyProperty ControlWordOverrideParameterProperty =
            DependencyProperty.Register(nameof(ControlWordOverrideParameter), typeof(IParameter), typeof(EtherCATControlWordControl), new PropertyMetadata(null));

        public static readonly DependencyProperty DisplayModesObjectProperty =
            DependencyProperty.Register(nameof(DisplayModesObject), typeof(ObjectBase), typeof(EtherCATControlWordControl), new PropertyMetadata(null));

        static EtherCATControlWordControl()
        {
            // Overriding the default style key makes WPF resolve the control's look from a theme
            // style keyed by this type, instead of using the base Control style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EtherCATControlWordControl), new FrameworkPropertyMetadata(typeof(EtherCATControlWordControl)));
        }

        public ObjectBase DisplayModesObject
        {
            get { return (ObjectBase)GetValue(DisplayModesObjectProperty); }
            set { SetValue(DisplayModesObjectProperty, value); }
        }

        public IParameter ControlWordOverrideParameter
        {
            get { return (IParameter)GetValue(ControlWordOverrideParameterProperty); }
            set { SetValue(ControlWordOverrideParameterProperty, value); }
        }

        public ObjectBase ControlWordObject
        {
            get { return (ObjectBase)GetValue(ControlWordObjectProperty); }
            set { SetValue(ControlWordObjectProperty, value); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Compares with the default equality comparer for T. An equal value returns false and
        /// raises nothing. Otherwise the field is written before the event fires, so handlers read
        /// the new value.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
