using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media.Imaging;
using FenveZa.ActivityShell.UI.Ribbon;
using FenveZa.Virgo.ProjectActivity.UI.Ribbon;
using FenveZa.Virgo.Project.ProjectWorkspace;

namespace FenveZa.Virgo.Project.ProjectWorkspace.Controls
{
    /// <summary>
    /// A user control for displaying an image in the Project Ribbon
    /// </summary>
    [Export(typeof(IRibbonItem))]
    [Export(typeof(IRibbonImage))]
    [System.ComponentModel.Composition.PartCreationPolicy(CreationPolicy.NonShared)]
    public class RibbonImage : System.Windows.Controls.Image, FenveZa.Virgo.ProjectActivity.UI.Ribbon.IRibbonImage, FenveZa.ActivityShell.UI.Ribbon.IRibbonItem
    {
        #region Properties
        /// <summary>
        /// Gets or sets the margin around the image.
        /// </summary>
        /// <returns>A <see cref="System.Windows.Thickness"/> that represents the image margin.</returns>
        public Thickness ImageMargin
        {
            get { return this.Margin; }
            set { this.Margin = value; }
        }

        /// <summary>
        /// Gets or sets the location of image.
        /// </summary>
        /// <returns>A <see cref="System.Uri"/> that represents the source of the image.</returns>
        public Uri ImageUri
        {
            // The getter returns the element's BaseUri, not the URI passed to the setter, so the
            // two may differ.
            get { return this.BaseUri; }
            // Each set loads a new BitmapImage from the URI.
            set { this.Source = new BitmapImage(value); }
        }

        /// <summary>
        /// Gets or sets the width of image.
        /// </summary>
        /// <returns>A <see cref="double"/> that represents the width of the image.</returns>
        public double ImageWidth
        {
            get { return this.Width; }
            set { this.Width = value; }
        }

        /// <summary>
        /// Gets or sets the label for this image.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the label of this image.</returns>
        public string Label { get; set; }

        #endregion Properties
    }
}
