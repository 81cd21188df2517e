namespace FenveZa.Virgo.Project.ProjectWorkspace.Strings {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class SR {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SR() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FenveZa.Virgo.Project.ProjectWorkspace.Strings.SR", typeof(SR).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ActionsTabText {
            get {
                return ResourceManager.GetString("ActionsTabText", resourceCulture);
            }
        }
        
        internal static string CascadeTabsCommandLabel {
            get {
                return ResourceManager.GetString("CascadeTabsCommandLabel", resourceCulture);
            }
        }
        
        internal static string CascadeTabsCommandToolTip {
            get {
                return ResourceManager.GetString("CascadeTabsCommandToolTip", resourceCulture);
            }
        }
        
        internal static string CloseAllTabsCommandLabel {
            get {
                return ResourceManager.GetString("CloseAllTabsCommandLabel", resourceCulture);
            }
        }
        
        internal static string CloseAllTabsCommandToolTip {
            get {
                return ResourceManager.GetString("CloseAllTabsCommandToolTip", resourceCulture);
            }
        }
        
        internal static string CloseOtherTabsCommandLabel {
            get {
                return ResourceManager.GetString("CloseOtherTabsCommandLabel", resourceCulture);
            }
        }
        
        internal static string CloseOtherTabsCommandToolTip {
            get {
                return ResourceManager.GetString("CloseOtherTabsCommandToolTip", resourceCulture);
            }
        }
        
        internal static string ControlsTabText {
            get {
                return ResourceManager.GetString("ControlsTabText", resourceCulture);
            }
        }
        
        internal static string DefaultAppTitle {
            get {
                return ResourceManager.GetString("DefaultAppTitle", resourceCulture);
            }
        }
        
        internal static string DeviceViewsSplitButton_Title {
            get {
                return ResourceManager.GetString("DeviceViewsSplitButton_Title", resourceCulture);
            }
        }
        
        internal static string DriveTabHeaderText {
            get {
                return ResourceManager.GetString("DriveTabHeaderText", resourceCulture);
            }
        }
        
        internal static string EmptySlotDescription {
            get {
                return ResourceManager.GetString("EmptySlotDescription", resourceCulture);
            }
        }
        
        internal static string FileOperationsGroupText {
            get {
                return ResourceManager.GetString("FileOperationsGroupText", resourceCulture);
            }
        }
        
        internal static string FilteredMenuSplitButton_LogicDiagrams {
            get {
                return ResourceManager.GetString("FilteredMenuSplitButton_LogicDiagrams", resourceCulture);
            }
        }
        
        internal static string FilteredMenuSplitButton_ParameterListings {
            get {
                return ResourceManager.GetString("FilteredMenuSplitButton_ParameterListings", resourceCulture);
            }
        }
        
        internal static string HomeTab_Label {
            get {
                return ResourceManager.GetString("HomeTab_Label", resourceCulture);
            }
        }
        
        internal static string OptionLabelFormat {
            get {
                return ResourceManager.GetString("OptionLabelFormat", resourceCulture);
            }
        }
        
        internal static string PanelsRibbonGroupTitle {
            get {
                return ResourceManager.GetString("PanelsRibbonGroupTitle", resourceCulture);
            }
        }
        
        internal static string ParametersRibbonGroup_Title {
            get {
                return ResourceManager.GetString("ParametersRibbonGroup_Title", resourceCulture);
            }
        }
        
        internal static string ProgressCancelledMessage {
            get {
                return ResourceManager.GetString("ProgressCancelledMessage", resourceCulture);
            }
        }
        
        internal static string ProgressCompletedMessage {
            get {
                return ResourceManager.GetString("ProgressCompletedMessage", resourceCulture);
            }
        }
        
        internal static string ProjectGroupText {
            get {
                return ResourceManager.GetString("ProjectGroupText", resourceCulture);
            }
        }
        
        internal static string ProjectTabGroupDevice {
            get {
                return ResourceManager.GetString("ProjectTabGroupDevice", resourceCulture);
            }
        }
        
        internal static string ProjectTabGroupDevices {
            get {
                return ResourceManager.GetString("ProjectTabGroupDevices", resourceCulture);
            }
        }
        
        internal static string ProjectTabGroupProject {
            get {
                return ResourceManager.GetString("ProjectTabGroupProject", resourceCulture);
            }
        }
        
        internal static string ProjectTabGroupTransfer {
            get {
                return ResourceManager.GetString("ProjectTabGroupTransfer", resourceCulture);
            }
        }
        
        internal static string ProjectTabGroupViews {
            get {
                return ResourceManager.GetString("ProjectTabGroupViews", resourceCulture);
            }
        }
        
        internal static string ProjectTabName {
            get {
                return ResourceManager.GetString("ProjectTabName", resourceCulture);
            }
        }
        
        internal static string ResetLayoutCommand_Text {
            get {
                return ResourceManager.GetString("ResetLayoutCommand_Text", resourceCulture);
            }
        }
        
        internal static string ResetLayoutCommand_Tooltip {
            get {
                return ResourceManager.GetString("ResetLayoutCommand_Tooltip", resourceCulture);
            }
        }
        
        internal static string RibbonGroup_Devices {
            get {
                return ResourceManager.GetString("RibbonGroup_Devices", resourceCulture);
            }
        }
        
        internal static string Root_Diagnostics {
            get {
                return ResourceManager.GetString("Root_Diagnostics", resourceCulture);
            }
        }
        
        internal static string Root_ParameterViews {
            get {
                return ResourceManager.GetString("Root_ParameterViews", resourceCulture);
            }
        }
        
        internal static string Root_SetupTools {
            get {
                return ResourceManager.GetString("Root_SetupTools", resourceCulture);
            }
        }
        
        internal static string SetupAndDiagnosticsRibbonGroupTitle {
            get {
                return ResourceManager.GetString("SetupAndDiagnosticsRibbonGroupTitle", resourceCulture);
            }
        }
        
        internal static string SlotManagementTabText {
            get {
                return ResourceManager.GetString("SlotManagementTabText", resourceCulture);
            }
        }
        
        internal static string TileTabsHorizontallyCommandLabel {
            get {
                return ResourceManager.GetString("TileTabsHorizontallyCommandLabel", resourceCulture);
            }
        }
        
        internal static string TileTabsHorizontallyCommandToolTip {
            get {
                return ResourceManager.GetString("TileTabsHorizontallyCommandToolTip", resourceCulture);
            }
        }
        
        internal static string TileTabsVerticallyCommandLabel {
            get {
                return ResourceManager.GetString("TileTabsVerticallyCommandLabel", resourceCulture);
            }
        }
        
        internal static string TileTabsVerticallyCommandToolTip {
            get {
                return ResourceManager.GetString("TileTabsVerticallyCommandToolTip", resourceCulture);
            }
        }
        
        internal static string TogglePanelVisibilityTooltip {
            get {
                return ResourceManager.GetString("TogglePanelVisibilityTooltip", resourceCulture);
            }
        }
        
        internal static string ToggleTabbedLayoutCommandText {
            get {
                return ResourceManager.GetString("ToggleTabbedLayoutCommandText", resourceCulture);
            }
        }
        
        internal static string ToggleTabbedLayoutCommandToolTip {
            get {
                return ResourceManager.GetString("ToggleTabbedLayoutCommandToolTip", resourceCulture);
            }
        }
        
        internal static string ToolsTab_Label {
            get {
                return ResourceManager.GetString("ToolsTab_Label", resourceCulture);
            }
        }
        
        internal static string ViewRibbonTitle {
            get {
                return ResourceManager.GetString("ViewRibbonTitle", resourceCulture);
            }
        }
        
        internal static string WindowTab {
            get {
                return ResourceManager.GetString("WindowTab", resourceCulture);
            }
        }
        
        internal static string WindowTabArrangeGroup {
            get {
                return ResourceManager.GetString("WindowTabArrangeGroup", resourceCulture);
            }
        }
        
        internal static string WindowTabCloseGroup {
            get {
                return ResourceManager.GetString("WindowTabCloseGroup", resourceCulture);
            }
        }
        
        internal static string WindowTabLayoutGroup {
            get {
                return ResourceManager.GetString("WindowTabLayoutGroup", resourceCulture);
            }
        }
    }
}
