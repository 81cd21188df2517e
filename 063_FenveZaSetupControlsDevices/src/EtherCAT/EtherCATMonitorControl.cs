/*
 * A WPF control that takes a list of ObjectBase items through its Collection dependency property
 * and finds the item whose Index is 24673, using that item's integer Value as a mode. Setting
 * Collection runs the static property callback, which forwards to the instance handler. The
 * handler subscribes to the mode item's PropertyChanged and calls UpdateModeMonitors. Each time
 * Value changes, UpdateModeMonitors picks two more items from Collection by Index and publishes
 * them as Monitor1 and Monitor2. Those properties, and DisplayModesObject, raise
 * INotifyPropertyChanged so that bindings can follow them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using FenveZa.Setup.Controls.Devices.EtherCAT.ObjectViewer;

namespace FenveZa.Setup.Controls.Devices.EtherCAT
{
    public class EtherCATMonitorControl : Control, INotifyPropertyChanged
    {
        /// <summary>
        /// Registered with a null default, so no lookup happens until a collection is assigned;
        /// every later assignment goes through OnCollectionChanged.
        /// </summary>
        public static readonly DependencyProperty CollectionProperty = DependencyProperty.Register(
            "Collection", typeof(IEnumerable<ObjectBase>), typeof(EtherCATMonitorControl), new PropertyMetadata(null, OnCollectionChanged));

        public IEnumerable<ObjectBase> Collection
        {
            get { return (IEnumerable<ObjectBase>) GetValue(CollectionProperty); }
            set { SetValue(CollectionProperty, value); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Overriding the default style key makes WPF look for a style keyed by this type rather
        /// than by Control, which gives the control its own template.
        /// </summary>
        static EtherCATMonitorControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(EtherCATMonitorControl),
                new FrameworkPropertyMetadata(typeof(EtherCATMonitorControl)));
        }

        /// <summary>
        /// Dependency property callbacks must be static, so this one only casts and forwards. The
        /// `as` casts turn any value that is not an IEnumerable&lt;ObjectBase&gt; into null.
        /// </summary>
        private static void OnCollectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as EtherCATMonitorControl;
            control?.OnCollectionChanged(e.OldValue as IEnumerable<ObjectBase>, e.NewValue as IEnumerable<ObjectBase>);
        }

        private void OnCollectionChanged(IEnumerable<ObjectBase> oldCollection, IEnumerable<ObjectBase> newCollection)
        {
            // Detaching before the new lookup stops the previous mode item from driving the
            // monitors. It runs only when the old collection was non-null.
            if (oldCollection != null && DisplayModesObject != null)
                DisplayModesObject.PropertyChanged -= OnModePropertyChanged;

            if (newCollection != null)
            {
                // FirstOrDefault yields null when no item has this Index; nothing is then
                // subscribed and the monitors are not touched.
                DisplayModesObject = newCollection.FirstOrDefault(o => o.Index == 24673);

                if (DisplayModesObject != null)
                {
                    DisplayModesObject.PropertyChanged += OnModePropertyChanged;
                    // Running the update at once makes the monitors reflect the mode that is
                    // already set, without waiting for the next change.
                    UpdateModeMonitors();
                }
            }
        }

        private void OnModePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to Value affect the selection; notifications for any other property
            // name are ignored.
            if (e.PropertyName == "Value")
                UpdateModeMonitors();
        }

        private ObjectBase _modeObject;
        /// <summary>
        /// Only the collection handler assigns this property, so outside code can read the mode
        /// item but cannot replace it.
        /// </summary>
        public ObjectBase DisplayModesObject
        {
            get { return _modeObject; }
            private set
            { 
                // The equality check means reassigning the same item raises no PropertyChanged.
                if (Equals(value, _modeObject)) return;
                _modeObject = value;
                OnPropertyChanged();
            }
        }

        private ObjectBase _monitor1;
        /// <summary>
        /// Set to null for mode 0, and also null when Collection has no item with the requested
        /// Index.
        /// </summary>
        public ObjectBase Monitor1
        {
            get { return _monitor1; }
            private set
            { 
                if (Equals(value, _monitor1)) return;
                _monitor1 = value;
                OnPropertyChanged();
            }
        }

        private ObjectBase _monitor2;
        public ObjectBase Monitor2
        {
            get { return _monitor2; }
            private set
            { 
                if (Equals(value, _monitor2)) return;
                _monitor2 = value;
                OnPropertyChanged();
            }
        }

        private void UpdateModeMonitors()
        {
            if (DisplayModesObject != null && Collection != null)
            {
                // For example, a Value of 2 sets Monitor1 to the item with Index 24642 and
                // Monitor2 to the item with Index 24644. Modes 1, 6, 7 and 8 all use Index 24676
                // for Monitor2.
                switch (DisplayModesObject.Value.AsInt)
                {
                    case 0:
                        Monitor1 = null;
                        Monitor2 = null;
                        break;
                    case 1:
                        Monitor1 = Collection.FirstOrDefault(o => o.Index == 24698);
                        Monitor2 = Collection.FirstOrDefault(o => o.Index == 24676);
                        break;
                    case 2:
                        Monitor1 = Collection.FirstOrDefault(o => o.Index == 24642);
                        Monitor2 = Collection.FirstOrDefault(o => o.Index == 24644);
                        break;
                    case 3:
                        break;
                    case 4:
                        break;
                    case 5:
                        break;
                    case 6:
                        Monitor1 = Collection.FirstOrDefault(o => o.Index == 24674);
                        Monitor2 = Collection.FirstOrDefault(o => o.Index == 24676);
                        break;
                    case 7:
                        Monitor1 = Collection.FirstOrDefault(o => o.Index == 24769);
                        Monitor2 = Collection.FirstOrDefault(o => o.Index == 24676);
                        break;
                    case 8:
                        Monitor1 = Collection.FirstOrDefault(o => o.Index == 24698);
                        Monitor2 = Collection.FirstOrDefault(o => o.Index == 24676);
                        break;
                    case 9:
                        Monitor1 = Collection.FirstOrDefault(o => o.Index == 24831);
                        Monitor2 = Collection.FirstOrDefault(o => o.Index == 24684);
                        break;
                    case 10:
                        Monitor1 = Collection.FirstOrDefault(o => o.Index == 24689);
                        Monitor2 = Collection.FirstOrDefault(o => o.Index == 24695);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so a call from the Monitor1
        /// setter reports "Monitor1".
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Uses the default equality comparer for T. It returns false and raises nothing when the
        /// value is unchanged; otherwise it stores the value, notifies, and returns true.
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
