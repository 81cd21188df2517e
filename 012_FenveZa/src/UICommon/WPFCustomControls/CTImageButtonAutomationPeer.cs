/*
 * Provides the automation peer for CTImageButton. It reports the control as a Button with its own
 * class name and answers the Invoke pattern itself. When no other accessible name is set, it falls
 * back to the button's Label.
 */
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace FenveZa.UICommon.WPFCustomControls
{
    public class CTImageButtonAutomationPeer : ButtonBaseAutomationPeer, IInvokeProvider
    {
        public CTImageButtonAutomationPeer(ButtonBase owner)
            : base(owner)
        {
        }

        protected override string GetClassNameCore()
        {
            return nameof(CTImageButton);
        }

        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.Button;
        }

        /// <summary>
        /// Only the Invoke pattern is served by this object; every other pattern request goes to
        /// ButtonBaseAutomationPeer.
        /// </summary>
        public override object GetPattern(PatternInterface patternInterface)
        {
            //Returns the IInvokeProvider pattern speficically
            if (patternInterface == PatternInterface.Invoke)
            {
                return this;
            }
            else
            {
                return base.GetPattern(patternInterface);
            }
        }

        #region IInvokeProvider Methods

        //Opens via dispatcher the click event from the CTImageButton class for .NET Automation
        public void Invoke()
        {
            if (!IsEnabled())
            {
                throw new System.InvalidOperationException(nameof(CTImageButton) + " not enabled");
            }

            // The click is queued on the dispatcher at Input priority rather than run inline, so
            // Invoke returns to the automation client before any Click handler runs.
            Dispatcher.BeginInvoke(DispatcherPriority.Input,
                new DispatcherOperationCallback(delegate
                {

                    ((CTImageButton)Owner).AutomationButtonBaseClick();
                    return null;
                }), null);
        }
        #endregion
        protected override string GetNameCore()
        {
            string value = base.GetNameCore();
            // For example, if the base name comes back empty and Label is "Save", the button is
            // announced as "Save".
            if (string.IsNullOrEmpty(value))
            {
                return ((CTImageButton)Owner).Label;
            }
            return value;
        }
    }
}
