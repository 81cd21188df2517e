/*
 * Describes the tuning panel that docks beside a scope tool. The constructor restores the saved
 * dock side from the scope's settings provider. Later changes to PanelIndex are written back to
 * settings and raise a property change. CreateTool builds the TuningPanel and passes the scope
 * definition's hide flag.
 */
namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Scope.Panels
{
    using System;
    using System.ComponentModel;
    using Common;
    using Common.Utils;
    using Setup.Settings;
    using Setup.Tools;

    public class TuningPanelToolInfo : ToolInfoBase
    {
        #region Protected Override methods

        protected override ITool CreateTool()
        {
            return new TuningPanel(this, ScopeTool.ScopeDefinition.HideTuningPanel);
        }

        #endregion

        #region Constructor
        /// <summary>
        /// scope must not be null, because the base call reads scope.ToolInfo.WorkspaceDrive before
        /// any null-conditional check runs.
        /// </summary>
        public TuningPanelToolInfo(ScopeTool scope) : base(scope.ToolInfo.WorkspaceDrive)
        {
            ScopeTool = scope;
            Header = Properties.SR.TuningPanelToolInfo_Header;
            // DockRight is used both as ReadSetting's default and when the scope or provider is
            // null. The assignment goes through the setter, so a stored 2 differs from the initial
            // 0, is written back, and raises PropertyChanged. A stored 0 does neither.
            PanelIndex = ScopeTool?.SettingsProvider?.ReadSetting(PerformanceTuningDockKey, DockRight) ?? DockRight;
        }
        #endregion

        #region Constants
        private static Guid TuningPanelGuid => new Guid("{77A9465B-1A48-4CAA-A679-EB53425C7D10}");
        private const string PerformanceTuningDockKey = "PerformanceTuning.Dock.Key";
        /// <summary>
        /// Allowed PanelIndex values: 0 docks left and 2 docks right.
        /// </summary>
        internal const int DockLeft = 0;
        internal const int DockRight = 2;
        #endregion

        #region Fields
        public readonly ScopeTool ScopeTool;

        #endregion

        #region Properties

        public override ToolLocation ToolLocation => ToolLocation.Anchorable;

        public override Guid Guid => TuningPanelGuid;
        public override string Category => string.Empty;

        public override int Index => 0;

        private int _panelIndex = 0;
        public int PanelIndex
        {
            get
            {
                return _panelIndex;
            }
            set
            {
                // Skipping equal values avoids a redundant settings write and change notification.
                if(value != _panelIndex)
                {
                    _panelIndex = value;
                    ScopeTool?.SettingsProvider?.WriteSetting(PerformanceTuningDockKey, value);
                    OnPropertyChanged(nameof(PanelIndex));
                }
            }
        }

        #endregion
    }

}
