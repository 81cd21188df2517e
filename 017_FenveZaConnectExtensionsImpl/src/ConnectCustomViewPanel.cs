/*
 * Defines a shared, MEF-exported workspace panel that docks right in auto-hide mode and is not
 * user selectable. Its content and title are set from outside. Open and Close only raise OpenPanel
 * and ClosePanel for the workspace to act on; the panel keeps no open state of its own.
 */
using System;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Services.UI.Workspace;
using System.ComponentModel.Composition;

namespace FenveZa.Connect.Extensions.Impl
{
    [ExportWorkspacePanel(GuidString = ConnectCustomViewPanel.PaneInternalNameGuid)]
    [Export, PartCreationPolicy(CreationPolicy.Shared)]
    public class ConnectCustomViewPanel : ViewModelBase, IPanel2
    {
        public const string PaneInternalNameGuid = "{1AC16227-654D-42B3-9917-970743647987}";

        public DockLocation DefaultDockLocation => DockLocation.Right;
        public DockVisiblity DockVisibility => DockVisiblity.AutoHide;

        private object _content;
        public object Content
        {
            get { return _content; }
            // The setters raise PropertyChanged only on a real change, compared by reference for
            // Content and by string value for Title.
            set { if (_content != value) { _content = value; RaisePropertyChanged(nameof(Content)); } }
        }

        private string _title;
        public string Title
        {
            get { return _title; }
            set { if (value != _title) { _title = value; RaisePropertyChanged(nameof(Title)); } }
        }

        public Uri ImageUri => null;
        public string InternalName => "ConnectCustomViewPanel";

        public void Initialise()
        {
            
        }

        public bool UserSelectable { get { return false; } }

        public event EventHandler OpenPanel;
        public event EventHandler ClosePanel;

        internal void Open()
        {
            OpenPanel?.Invoke(this, EventArgs.Empty);
        }

        internal void Close()
        {
            ClosePanel?.Invoke(this, EventArgs.Empty);
        }
    }
}
