using System.Windows;
using System.Windows.Controls;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.Project.Drives.Contexts;

namespace FenveZa.Virgo.Project.Drives.Controls
{
	/// <summary>
	/// Interaction logic for NewDriveControl.xaml
	/// </summary>
	public partial class NewDriveControl : UserControl
	{
		/// <summary>
		/// Initialises a new instance of the <see cref="NewDriveControl"/> class.
		/// </summary>
		public NewDriveControl()
		{
			// These properties raise no change notification, and nothing in this control reads
			// them. Callers set them and read them back.
			this.InitializeComponent();
		}

		/// <summary>
		/// Gets or sets a value indicating the current project.
		/// </summary>
		public IProject Project { get; set; }

		/// <summary>
		/// Gets or sets the new drive context for this control.
		/// </summary>
		public NewDriveContext NewDrive { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether option modules can be selected.
		/// </summary>
		public bool AllowSelectionOfOptionModules { get; set; }

		/// <summary>
		/// Gets or sets a value indicating that Detect Drive button is made visible
		/// </summary>
		public bool AllowDetectDrive { get; set; }
	}
}
