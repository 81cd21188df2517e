/*
 * A ribbon item showing an image from a URI, with a settable margin and width.
 */
using System;
using System.Windows;
using FenveZa.ActivityShell.UI.Ribbon;

namespace FenveZa.Virgo.ProjectActivity.UI.Ribbon
{
    public interface IRibbonImage : IRibbonItem
    {
        Thickness ImageMargin { get; set; }

        Uri ImageUri { get; set; }

        double ImageWidth { get; set; }

    }
}
