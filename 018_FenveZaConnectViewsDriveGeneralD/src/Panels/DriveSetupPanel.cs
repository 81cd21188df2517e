using System;
using System.ComponentModel.Composition;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Services.UI.Workspace;
using FenveZa.Setup.Tools;
using FenveZa.Virgo.ProjectActivity;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup.Panels
{
  /// <summary>
  /// Represents a panel to easily access a particular 'drive setup' module.
  /// </summary>
  [ExportWorkspacePanel(GuidString = "{C940065B-2AC9-4FD0-95E1-40645DAEEF5F}")]
  [Export]
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class DriveSetupPanel : ViewModelBase, IPanel2
  {
    #region Data Members

    private IToolInfo _info;
    private object _content;
    private string _title;

    #endregion Data Members

    /// <summary>
    /// Initializes a new instance of the <see cref="DriveSetupPanel"/> class.
    /// </summary>
    public DriveSetupPanel()
    {
    }

    #region IPanel2 Members

    /// <summary>
    /// Default dock location for the panel.
    /// </summary>
    public DockLocation DefaultDockLocation
    {
      get { return DockLocation.Left; }
    }

    public DockVisiblity DockVisibility
    {
      get { return DockVisiblity.None; }
    }

    #endregion IPanel2 Members

    #region IPanel Members

    /// <summary>
    /// Occurs when the panel is requested to open.
    /// </summary>
    public event EventHandler OpenPanel;

    /// <summary>
    /// Occurs when the panel is requested to close.
    /// </summary>
    public event EventHandler ClosePanel;

    /// <summary>
    /// Image for the panel.
    /// </summary>
    public Uri ImageUri { get; }

    /// <summary>
    /// The internal name of the panel.
    /// </summary>
    public string InternalName
    {
      get { return "DriveSetupPanel"; }
    }

    /// <summary>
    /// False: the panel is opened only through SetToolInfo, not picked by the user.
    /// </summary>
    public bool UserSelectable
    {
      get { return false; }
    }

    /// <summary>
    /// Initialise the panel.
    /// </summary>
    public void Initialise()
    {
    }

    #endregion IPanel Members

    #region Public Properties

    public object Content
    {
      get { return _content; }

      set
      {
        // Equality is checked first, so assigning the same content raises no change notification.
        if (object.Equals(value, this._content))
        {
          return;
        }

        this._content = value;
        this.RaisePropertyChanged(nameof(Content));
      }
    }

    public string Title
    {
      get { return this._title; }

      private set
      {
        if (value == this._title)
        {
          return;
        }

        this._title = value;
        this.RaisePropertyChanged(nameof(Title));
      }
    }

    #endregion Public Properties

    #region Internal Methods

    /// <summary>
    /// Setting the same non-null tool again does nothing, so OpenPanel is not raised again. Null
    /// clears the content and title and closes the panel.
    /// </summary>
    internal void SetToolInfo(IToolInfo info)
    {
      if (info != null)
      {
        if (_info == info)
          return;
        _info = info;
        Content = info.Content;
        Title = info.Header?.ToString();
        // Content and Title are set before OpenPanel is raised, so the panel already shows the new
        // tool when it opens.
        OpenPanel?.Invoke(this, EventArgs.Empty);
      }
      else
      {
        _info = null;
        Content = null;
        Title = null;
        // Hide the panel
        ClosePanel?.Invoke(this, EventArgs.Empty);
      }
    }

    #endregion Internal Methods
  }
}
