/*
 * Lets the user edit every writable int property of a CommunicationsTimeouts object through one
 * bindable row per property. Populate finds those properties with TypeDescriptor and wraps each in
 * a TimeoutRow, which keeps its own working Value. The UI binds to the rows through TimeoutRows,
 * since DataContext is the dialog itself. Default and edits change only the rows; the edited
 * object is written only when OK commits each row, and Cancel leaves it untouched.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenveZa.Connection;
using FenveZa.Common.Utils;
using System.Security.Permissions;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Security;

namespace FenveZa.Comms.UI
{
    public partial class AdvancedCommsTimesoutsEditorDialog : Window
    {
        private CommunicationsTimeouts _timeouts;
        private List<TimeoutRow> _values = new List<TimeoutRow>();

        internal class TimeoutRow : INotifyPropertyChanged
        {
            private CommunicationsTimeouts _timeouts;
            private PropertyDescriptor _prop;
            private int _value;

            public TimeoutRow(CommunicationsTimeouts to, PropertyDescriptor prop)
            {
                _timeouts = to;
                _prop = prop;

                // The int cast holds because Populate only creates rows for int-typed properties.
                Value = (int)prop.GetValue(to);
            }

            public string Name
            {
                get { return _prop.Name; }
            }

            public string Description
            {
                get
                {
                    // Returns the text of the first DescriptionAttribute on the property, or an
                    // empty string if it has none.
                    foreach (var attr in _prop.Attributes)
                    {
                        var da = attr as System.ComponentModel.DescriptionAttribute;
                        if (da != null)
                            return da.Description;
                    }

                    return string.Empty;
                }
            }

            public int Value
            {
                get { return _value; }
                set 
                {
                    // Skipping equal values avoids raising PropertyChanged when a binding writes
                    // back the same number.
                    if (value == _value)
                        return;

                    _value = value;
                    OnPropertyChanged("Value");
                }
            }

            public void UpdateValueFrom(CommunicationsTimeouts to)
            {
                // Reads from a different object, such as the defaults, into the row only; the
                // edited object stays unchanged until Commit.
                Value = (int)_prop.GetValue(to);
            }

            public void Commit()
            {
                // A negative value is not written, so that property keeps its previous value even
                // though OK still sets DialogResult to true.
                if (Value >= 0)
                    _prop.SetValue(_timeouts, Value);
            }

            public event PropertyChangedEventHandler PropertyChanged;

            protected virtual void OnPropertyChanged(string propertyName)
            {
                var handler = PropertyChanged;
                if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Start the dialog with default comms settings
        /// </summary>
        public AdvancedCommsTimesoutsEditorDialog()
        {
            InitializeComponent();
            DataContext = this;

            // A fresh instance, so Default restores whatever CommunicationsTimeouts sets on
            // construction unless a caller replaces DefaultTimeouts first.
            DefaultTimeouts = new CommunicationsTimeouts();
            _timeouts = new CommunicationsTimeouts();
            Populate();
        }

        /// <summary>
        /// Start the dialog with a particular settings object
        /// </summary>
        public AdvancedCommsTimesoutsEditorDialog(CommunicationsTimeouts timeouts)
        {
            InitializeComponent();
            DataContext = this;

            DefaultTimeouts = new CommunicationsTimeouts();
            _timeouts = timeouts;
            Populate();
        }

        public CommunicationsTimeouts DefaultTimeouts { get; set; }

        public object TimeoutRows { get { return _values; } }

        private void Populate()
        {
            // Only writable int properties are kept below, so the cast in TimeoutRow and the later
            // SetValue match the property type.
            var ps = TypeDescriptor.GetProperties(_timeouts);

            // Clearing first means repeated calls rebuild the list instead of adding duplicate
            // rows.
            _values.Clear();
            foreach (PropertyDescriptor p in ps)
            {
                if (p.IsReadOnly == false && p.PropertyType == typeof(int))
                    _values.Add(new TimeoutRow(_timeouts, p));
            }
        }

        private void OnDefault(object sender, RoutedEventArgs e)
        {
            foreach (TimeoutRow row in _values)
            {
                row.UpdateValueFrom(DefaultTimeouts);
            }
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            foreach (TimeoutRow row in _values)
                row.Commit();

            // Rows are committed before this line because setting DialogResult closes a window
            // shown with ShowDialog.
            DialogResult = true;
        }
    }
}
