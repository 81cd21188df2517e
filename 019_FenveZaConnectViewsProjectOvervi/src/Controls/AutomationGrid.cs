/*
 * Reports this grid to UI Automation clients as a Group control with its own class name; WPF gets
 * the peer from OnCreateAutomationPeer the first time a client needs one.
 */
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace FenveZa.Connect.Views.ProjectOverview.Controls
{
    /// <summary>
    /// Grid that shows in the automation tree as a group.
    /// </summary>
    public class AutomationGrid : Grid
    {
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new CustomGridAutomationPeer(this);
        }

        private class CustomGridAutomationPeer : FrameworkElementAutomationPeer
        {
            public CustomGridAutomationPeer(Grid grid)
                : base(grid)
            {
            }

            protected override AutomationControlType GetAutomationControlTypeCore()
            {
                return AutomationControlType.Group;
            }

            protected override string GetClassNameCore()
            {
                // Clients that find elements by class name match on this text, which differs from
                // the border's text.
                return "AutomationGrid";
            }
        }
    }
}
