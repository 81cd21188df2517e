/*
 * A WPF user control that stores a ParameterSetupDefinition in a dependency property, so XAML can
 * bind a setup definition onto the panel.
 */
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Setup.Controls.Parameters
{
	/// <summary>
	/// Interaction logic for ParameterConfigPanel.xaml
	/// </summary>
	public partial class ParameterConfigPanel : UserControl
	{
		/// <summary>
		/// Registered without metadata, so the value defaults to null and no change callback runs.
		/// </summary>
		public static DependencyProperty SetupDefinitionProperty = DependencyProperty.Register("SetupDefinition", typeof(ParameterSetupDefinition), typeof(ParameterConfigPanel));
		public ParameterSetupDefinition SetupDefinition
		{
			get { return (ParameterSetupDefinition)GetValue(SetupDefinitionProperty); }
			set { SetValue(SetupDefinitionProperty, value); }
		}

		public ParameterConfigPanel()
		{
			// Builds the child elements defined in the paired XAML.
			this.InitializeComponent();
		}
	}
}
