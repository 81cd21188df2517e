/*
 * A lookless control for editing an OutputSelectorParameter, drawn by the theme style keyed by its
 * own type, which binds to the Parameter dependency property. Its automation peer reports it as an
 * Edit control with a fixed class name.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Controls
{
    public class OutputSelectorValueEditor : Control
    {
        /// <summary>
        /// Defaults to null; the template reads the parameter through this property.
        /// </summary>
        public static readonly DependencyProperty ParameterProperty = DependencyProperty.Register("Parameter", typeof(OutputSelectorParameter), typeof(OutputSelectorValueEditor), new PropertyMetadata(null));

        static OutputSelectorValueEditor()
        {
            // Without this override the control would use the Control base style and render no
            // template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(OutputSelectorValueEditor), new FrameworkPropertyMetadata(typeof(OutputSelectorValueEditor)));
        }

        public OutputSelectorParameter Parameter
        {
            get => (OutputSelectorParameter)GetValue(ParameterProperty);
            set => SetValue(ParameterProperty, value);
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // WPF asks for this peer when automation clients query the control, so the control
            // type and class name below are what those clients see.
            return new CustomOutputSelectorValueEditorAutomationPeer(this);
        }

        private class CustomOutputSelectorValueEditorAutomationPeer : FrameworkElementAutomationPeer
        {
            public CustomOutputSelectorValueEditorAutomationPeer(Control owner) : base(owner)
            {

            }

            protected override System.Windows.Automation.Peers.AutomationControlType GetAutomationControlTypeCore()
            {
                return System.Windows.Automation.Peers.AutomationControlType.Edit;
            }

            protected override string GetClassNameCore()
            {
                return "OutputSelectorValueEditor";
            }
        }
    }

}
