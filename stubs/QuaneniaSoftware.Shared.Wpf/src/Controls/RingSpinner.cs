// Stand-in for the vendor shared library's RingSpinner (a busy indicator); the real control draws a spinning ring,
// this one keeps IsSpinning and draws nothing.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.quaneniasoftware.com/winfx/xaml/shared", "QuaneniaSoftware.Windows.Controls")]

namespace QuaneniaSoftware.Windows.Controls
{
	public class RingSpinner : Control
	{
		public static readonly DependencyProperty IsSpinningProperty =
			DependencyProperty.Register(nameof(IsSpinning), typeof(bool), typeof(RingSpinner));

		public bool IsSpinning
		{
			get => (bool)GetValue(IsSpinningProperty);
			set => SetValue(IsSpinningProperty, value);
		}
	}
}
