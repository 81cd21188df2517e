using System.Windows;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup.Views
{
    /// <summary>
    /// The drive setup's data templates, which the Connect start-up merges into the application's resources. Their
    /// XAML is in no part; the tools are user controls the workspace creates directly, so no template is needed.
    /// </summary>
    public class DataTemplates : ResourceDictionary
    {
    }

    /// <summary>
    /// The drive setup's default resources, which the Connect start-up merges into the application's resources:
    /// the setup controls' shared resources (FenveZa.Setup.Controls), so every window finds them.
    /// </summary>
    public class DefaultDriveSetupResources : ResourceDictionary
    {
        public DefaultDriveSetupResources()
        {
            MergedDictionaries.Add(new FenveZa.Setup.Controls.Properties.DefaultControlsResources());
        }
    }
}
