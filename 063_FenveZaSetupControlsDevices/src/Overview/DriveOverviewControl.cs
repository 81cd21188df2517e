using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Controls.Devices.Overview
{
    /// <summary>
    /// The drive overview: the sections that the workspace drive's tools offer when asked on behalf of this control
    /// (by its Guid), in Index order. Each section is shown through the data template its host supplies.
    /// </summary>
    public class DriveOverviewControl : UserControl
    {
        /// <summary>
        /// The id under which this control asks the tools for their overview sections.
        /// </summary>
        public static Guid Guid { get; } = new Guid("{89292E0E-6C71-4F78-BE48-523D655C429F}");

        public static readonly DependencyProperty WorkspaceDriveProperty =
            DependencyProperty.Register("WorkspaceDrive", typeof(IWorkspaceDrive), typeof(DriveOverviewControl),
                new PropertyMetadata(null, (d, e) => ((DriveOverviewControl)d).Refresh()));

        private readonly ItemsControl _sections = new ItemsControl();

        public IWorkspaceDrive WorkspaceDrive
        {
            get { return (IWorkspaceDrive)GetValue(WorkspaceDriveProperty); }
            set { SetValue(WorkspaceDriveProperty, value); }
        }

        public DriveOverviewControl()
        {
            Content = new ScrollViewer { Content = _sections, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        }

        /// <summary>
        /// Asks the tools again for their sections (the drive's state decides which ones they offer).
        /// </summary>
        public void Refresh()
        {
            _sections.ItemsSource = WorkspaceDrive?.Tools?.GetSections(Guid).OrderBy(s => s.Index).ToList();
        }
    }
}
