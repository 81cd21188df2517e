/*
 * A lookless control for editing an InputSelectorParameter, whose visuals come from the theme
 * style keyed by its own type. It exposes the parameter and a drop-down open flag as dependency
 * properties so that template can bind to them. Its automation peer presents it to UI Automation
 * as an Edit control with a fixed class name.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Controls
{
    public class InputSelectorValueEditor : Control
    {
        /// <summary>
        /// Defaults to null, and the template has nothing to show until a parameter is bound or
        /// set.
        /// </summary>
        public static readonly DependencyProperty ParameterProperty = DependencyProperty.Register("Parameter", typeof(InputSelectorParameter), typeof(InputSelectorValueEditor), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to false, so the drop-down starts closed; it uses plain PropertyMetadata, so a
        /// binding to it is one-way unless the binding requests TwoWay.
        /// </summary>
        public static readonly DependencyProperty IsDropDownOpenProperty = DependencyProperty.Register("IsDropDownOpen", typeof(bool), typeof(InputSelectorValueEditor), new PropertyMetadata(false));

        static InputSelectorValueEditor()
        {
            // Points the default style key at this type so WPF looks up this control's own theme
            // style instead of the Control style, which supplies no template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(InputSelectorValueEditor), new FrameworkPropertyMetadata(typeof(InputSelectorValueEditor)));
        }

        public InputSelectorParameter Parameter
        {
            get => (InputSelectorParameter)GetValue(ParameterProperty);
            set => SetValue(ParameterProperty, value);
        }

        public bool IsDropDownOpen
        {
            get => (bool)GetValue(IsDropDownOpenProperty);
            set => SetValue(IsDropDownOpenProperty, value);
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new CustomInputSelectorValueEditorAutomationPeer(this);
        }

        private class CustomInputSelectorValueEditorAutomationPeer : FrameworkElementAutomationPeer
        {
            public CustomInputSelectorValueEditorAutomationPeer(Control owner) : base(owner)
            {

            }

            protected override System.Windows.Automation.Peers.AutomationControlType GetAutomationControlTypeCore()
            {
                // Reporting Edit lets automation tools treat the control as a value input rather
                // than a generic element.
                return System.Windows.Automation.Peers.AutomationControlType.Edit;
            }

            protected override string GetClassNameCore()
            {
                return "InputSelectorValueEditor";
            }
        }
    }

}
