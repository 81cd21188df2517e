/*
 * Holds the header data for one dynamically built data grid column: a key fixed at construction,
 * plus a display name, a tooltip and flags that callers can change later.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;

namespace FenveZa.UICommon.WPFCustomControls
{
    public class DynamicDataGridColumnHeaderInfo
    {
        public DynamicDataGridColumnHeaderInfo(string key)
        {
            Key = key;
        }

        public DynamicDataGridColumnHeaderInfo(string key, string displayName, string tooltip, bool isEditable)
        {
            Key = key;
            DisplayName = displayName;
            Tooltip = tooltip;
            IsEditable = isEditable;
        }

        public string Key { get; private set; }

        public string DisplayName { get; set; }

        public string Tooltip { get; set; }

        public bool IsEditable { get; set; }

        public bool BlankValueIfParameterHasNoDefault { get; set; }

        /// <summary>
        /// Returns null when the key-only constructor was used and DisplayName was never set.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
