/*
 * A TextBox that sits left-aligned and vertically centered with 5-unit side margins, and selects
 * all its text on double-click.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RENLEZA.Aoi.CustomizeControls
{
    class TextBoxVerticalCenterAligned:TextBox
    {
        public TextBoxVerticalCenterAligned()
            : base()
        {
            // An attribute set on the element in XAML still replaces these values, because it is
            // applied after construction.
            this.HorizontalAlignment = HorizontalAlignment.Left;
            this.VerticalAlignment = VerticalAlignment.Center;
            this.Margin = new Thickness(5, 0, 5, 0);
        }
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            this.SelectAll();
        }
    }
}
