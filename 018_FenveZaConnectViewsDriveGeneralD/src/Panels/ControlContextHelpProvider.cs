/*
 * Supplies help for WPF elements through MEF: an object has help only when it is a
 * FrameworkElement for which ControlContextHelp reports help as defined, and showing help hands
 * that element to the imported help panel.
 */
using FenveZa.Services.Help;
using FenveZa.Setup.Controls.Help;
using System;
using System.ComponentModel.Composition;
using System.Windows;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup.Panels
{
  /// <summary>
  /// Help provider for the control context help attached to a framework element.
  /// </summary>
  [Export(typeof(IHelpProvider))]
  public class ControlContextHelpProvider : IHelpProvider
  {
    [Import]
    ControlContextHelpPanel _helpPanel;

    #region IHelpProvider Members

    public string Name
    {
      get { return "ControlContextHelpProvider"; }
    }

    public bool IsHelpAvailableForObject(object obj)
    {
      FrameworkElement fe = obj as FrameworkElement;

      return (fe != null && ControlContextHelp.IsHelpDefined(fe));
    }

    public bool ShowHelp(object obj)
    {
      FrameworkElement fe = obj as FrameworkElement;

      // ShowHelp does not re-check IsHelpDefined; it succeeds for any FrameworkElement as long as
      // the help panel import has been set.
      if (fe != null && _helpPanel != null)
      {
        _helpPanel.HelpObject = fe;
        return true;
      }

      return false;
    }

    public bool IsCacheable(Type type)
    {
      return false;
    }

    public int Priority
    {
      get { return 10; }
    }

    public string UriScheme
    {
      get { return null; }
    }

    #endregion IHelpProvider Members
  }
}
