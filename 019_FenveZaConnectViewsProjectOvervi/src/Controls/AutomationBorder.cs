/*
 * Reports this border to UI Automation clients as a Group control with its own class name, not as
 * a plain framework element; WPF gets the peer from OnCreateAutomationPeer the first time a client
 * needs one.
 */
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace FenveZa.Connect.Views.ProjectOverview.Controls
{
    /// <summary>
    /// Border that shows in the automation tree as a group.
    /// </summary>
    public class AutomationBorder : Border
    {
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new CustomBorderAutomationPeer(this);
        }

        private class CustomBorderAutomationPeer : FrameworkElementAutomationPeer
        {
            public CustomBorderAutomationPeer(Border border)
                : base(border)
            {
            }

            protected override AutomationControlType GetAutomationControlTypeCore()
            {
                return AutomationControlType.Group;
            }

            protected override string GetClassNameCore()
            {
                // Automation clients that look elements up by class name depend on this exact
                // text.
                return "AutomationBorder";
            }
        }
    }
}
