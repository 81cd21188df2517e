/*
 * Parameter selector that adds nothing to the base selector's behaviour.
 */
using System.Windows;

namespace FenveZa.Setup.Controls.Parameters
{
    public class ParameterSelectorControl : ParameterSelectorBase
    {
        public ParameterSelectorControl()
        {
        }
    }
}
