using System.Windows.Controls;
using System.Windows.Input;

namespace FenveZa.UICommon.WPFCustomControls
{
    /// <summary>
    /// Text box whose text is accepted (written to its binding's source) with Enter and cancelled
    /// (taken back from the source) with Escape. The parameter listing (073) edits captions with it.
    /// </summary>
    public class TextBoxWithAcceptAndCancel : TextBox
    {
        protected override void OnKeyDown(KeyEventArgs e)
        {
            var binding = GetBindingExpression(TextProperty);
            if (binding != null && e.Key == Key.Enter)
            {
                binding.UpdateSource();
            }
            else if (binding != null && e.Key == Key.Escape)
            {
                binding.UpdateTarget();
            }

            base.OnKeyDown(e);
        }
    }
}
