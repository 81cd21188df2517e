/*
 * Base WPF control for showing and editing a parameter. It registers dependency properties for the
 * parameter, its edit value, display mode, which property is shown, and several display flags.
 * Listener setup, teardown and refreshing the edit value are left to subclasses. Changes to
 * Parameter and IsEditing go from static property callbacks to protected virtual hooks, so
 * subclasses react by overriding those hooks rather than registering callbacks of their own.
 */
using System.Windows;
using System.Windows.Controls;
using FenveZa.Parameters;
using Values = FenveZa.Parameters.Values;


namespace FenveZa.Common.WPFUserControls.Parameters
{
    internal abstract class AbstractControl : Control
    {
        public bool TypeActive
        {
            get
            {
                return (bool) GetValue(TypeActiveProperty);
            }
            set
            {
                SetValue(TypeActiveProperty, value);
            }
        }
        /// <summary>
        /// Defaults to false, so the getter's cast to bool never meets a null value.
        /// </summary>
        public static readonly DependencyProperty TypeActiveProperty =
                DependencyProperty.Register("TypeActive", typeof(bool), typeof(AbstractControl), new PropertyMetadata(false));

        public IParameter Parameter
        {
            get
            {
                return (IParameter)GetValue(ParameterProperty);
            }
            set
            {
                SetValue(ParameterProperty, value);
            }
        }
        /// <summary>
        /// FrameworkPropertyMetadata given only a callback leaves the default null, so Parameter
        /// starts null and the first assignment reports an old value of null.
        /// </summary>
        public static readonly DependencyProperty ParameterProperty =
                DependencyProperty.Register("Parameter", typeof(IParameter), typeof(AbstractControl), new FrameworkPropertyMetadata(OnParameterChanged));

        /// <summary>
        /// WPF calls this one static callback for every instance. The type check sends the change
        /// to that instance's virtual hook, and the as casts turn unset values into null.
        /// </summary>
        private static void OnParameterChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            AbstractControl control = dependencyObject as AbstractControl;
            if (control != null)
            {
                control.OnParameterChanged(dependencyPropertyChangedEventArgs.OldValue as IParameter, dependencyPropertyChangedEventArgs.NewValue as IParameter);
            }
        }

        /// <summary>
        /// Empty by default. Overrides receive both the old and new parameter, and either may be
        /// null, for example oldParam on the first assignment.
        /// </summary>
        protected virtual void OnParameterChanged(IParameter oldParam, IParameter newParam) { }

        public Values.PValue EditParameterValue
        {
            get { return (Values.PValue)GetValue(EditParameterValueProperty); }
            set { SetValue(EditParameterValueProperty, value); }
        }

        /// <summary>
        /// Registered without metadata, so the default is null and no change callback runs when it
        /// is set.
        /// </summary>
        public static readonly DependencyProperty EditParameterValueProperty =
                DependencyProperty.Register("EditParameterValue", typeof(Values.PValue), typeof(AbstractControl));

        public DisplayMode Mode
        {
            get { return (DisplayMode)GetValue(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }

        /// <summary>
        /// Empty PropertyMetadata leaves the default as the default value of the DisplayMode type.
        /// </summary>
        public static readonly DependencyProperty ModeProperty =
        DependencyProperty.Register("Mode", typeof(DisplayMode), typeof(AbstractControl), new PropertyMetadata());

        public bool IsEditing
        {
            get
            {
                return (bool)GetValue(IsEditingProperty);
            }
            set
            {
                SetValue(IsEditingProperty, value);
            }
        }
        /// <summary>
        /// Defaults to false. WPF raises the callback only when the value actually changes, so
        /// setting true twice in a row calls OnIsEditingChanged once.
        /// </summary>
        public static readonly DependencyProperty IsEditingProperty =
                DependencyProperty.Register("IsEditing", typeof(bool), typeof(AbstractControl), new PropertyMetadata(false, OnIsEditingChanged));
        /// <summary>
        /// Subclasses supply listener attachment here and teardown in Unload. Nothing in this class
        /// calls either one, so the code using the control decides when they run.
        /// </summary>
        internal abstract void LoadListeners();
        internal abstract void Unload();

        private static void OnIsEditingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AbstractControl control = d as AbstractControl;
            if (control != null)
            {
                // The cast to bool is sound because the property is typed bool with a false
                // default, so NewValue is never null.
                control.OnIsEditingChanged((bool) e.NewValue);
            }
        }
        protected virtual void OnIsEditingChanged(bool editing) { }

        /// <summary>
        /// Subclass hook for refreshing the edit value. This class itself never calls it.
        /// </summary>
        internal abstract void UpdateEditParameter();

        public DisplayProperty PropertyDisplayed
        {
            get { return (DisplayProperty)GetValue(PropertyDisplayedProperty); }
            set { SetValue(PropertyDisplayedProperty, value); }
        }

        /// <summary>
        /// Defaults to DisplayProperty.Value when no value is set.
        /// </summary>
        public static readonly DependencyProperty PropertyDisplayedProperty =
                DependencyProperty.Register("PropertyDisplayed", typeof(DisplayProperty), typeof(AbstractControl), new PropertyMetadata(DisplayProperty.Value));

        public Visibility UnitsVisibility
        {
            get { return (Visibility)GetValue(UnitsVisibilityProperty); }
            set { SetValue(UnitsVisibilityProperty, value); }
        }

        /// <summary>
        /// No metadata is given, so the default is Visibility.Visible, the zero value of the
        /// Visibility enum.
        /// </summary>
        public static readonly DependencyProperty UnitsVisibilityProperty =
                DependencyProperty.Register("UnitsVisibility", typeof(Visibility), typeof(AbstractControl));

        public bool DoubleClickToEdit
        {
            get { return (bool)GetValue(DoubleClickToEditProperty); }
            set { SetValue(DoubleClickToEditProperty, value); }
        }

        public static readonly DependencyProperty DoubleClickToEditProperty =
                DependencyProperty.Register("DoubleClickToEdit", typeof(bool), typeof(AbstractControl), new PropertyMetadata(false));

        public bool DisplayError
        {
            get { return (bool)GetValue(DisplayErrorProperty); }
            set { SetValue(DisplayErrorProperty, value); }
        }

        public static readonly DependencyProperty DisplayErrorProperty =
                DependencyProperty.Register("DisplayError", typeof(bool), typeof(AbstractControl), new PropertyMetadata(false));

        public bool DisplayWritableInBold
        {
            get { return (bool)GetValue(DisplayWritableInBoldProperty); }
            set { SetValue(DisplayWritableInBoldProperty, value); }
        }

        /// <summary>
        /// No metadata is given, so this flag defaults to false like the other bool flags here.
        /// </summary>
        public static readonly DependencyProperty DisplayWritableInBoldProperty =
                DependencyProperty.Register("DisplayWritableInBold", typeof(bool), typeof(AbstractControl));
    
    }
}
