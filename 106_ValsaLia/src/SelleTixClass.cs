/*
 * Declares the COM control's properties and events as extern members of a partial interop class;
 * the DispId attribute on each property identifies it to the control. Properties with only a
 * getter report the control's state, such as the zoom level and which navigation or key actions
 * are currently possible. Properties with setters configure the control. The events use the same
 * handler types as _ISelleTixEvents_Event, the interface through which subscriptions reach the
 * control.
 */
namespace ValsaLia {
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// The properties and events of the control. The runtime supplies the bodies, as for the
    /// methods in the other part of this class.
    /// </summary>
    public partial class SelleTixClass {
        
        /// <summary>
        /// Calls are matched to the control's members by dispatch ID, so each value must stay as it
        /// is; the numbering has gaps, such as the one after 11, and must not be renumbered into a
        /// sequence.
        /// </summary>
        [DispId(1)]
        public virtual extern short MenuNo { get; set; }
        
        [DispId(2)]
        public virtual extern short DriveMode { get; set; }
        
        [DispId(3)]
        public virtual extern string DiagramsLocation { get; set; }
        
        /// <summary>
        /// ZoomLevel, CanZoomIn and CanZoomOut have getters only, so zooming cannot be set through
        /// these properties.
        /// </summary>
        [DispId(4)]
        public virtual extern ushort ZoomLevel { get; }
        
        [DispId(5)]
        public virtual extern bool CanZoomIn { get; }
        
        [DispId(6)]
        public virtual extern bool CanZoomOut { get; }
        
        [DispId(7)]
        public virtual extern bool ShowNavigationControls { get; set; }
        
        [DispId(8)]
        public virtual extern bool ShowDiagramKeyButton { get; set; }
        
        [DispId(9)]
        public virtual extern bool CanNavigateBack { get; }
        
        [DispId(10)]
        public virtual extern bool CanShowDiagramKey { get; }
        
        [DispId(11)]
        public virtual extern bool IsShowingDiagramKey { get; }
        
        [DispId(13)]
        public virtual extern bool EditDialogEnabled { get; set; }
        
        [DispId(14)]
        public virtual extern bool ParameterHelpAvailable { get; set; }
        
        [DispId(15)]
        public virtual extern bool AppHelpAvailable { get; set; }
        
        [DispId(16)]
        public virtual extern string DiagramsSubDirectory { get; set; }
        
        [DispId(34)]
        public virtual extern string Language { get; set; }
        
        /// <summary>
        /// The events carry no DispId; each one matches the event of the same name and handler type
        /// on _ISelleTixEvents_Event.
        /// </summary>
        public virtual extern event _ISelleTixEvents_DiagramChangedEventHandler DiagramChanged;

        public virtual extern event _ISelleTixEvents_ZoomLevelChangedEventHandler ZoomLevelChanged;

        public virtual extern event _ISelleTixEvents_ParameterValueRequestEventHandler ParameterValueRequest;

        public virtual extern event _ISelleTixEvents_ParameterWriteRequestEventHandler ParameterWriteRequest;

        public virtual extern event _ISelleTixEvents_ParameterHelpRequestedEventHandler ParameterHelpRequested;

        public virtual extern event _ISelleTixEvents_ParameterInfoRequestEventHandler ParameterInfoRequest;

        public virtual extern event _ISelleTixEvents_AddParameterToDataLoopEventHandler AddParameterToDataLoop;

        public virtual extern event _ISelleTixEvents_AddParametersToDataLoopEventHandler AddParametersToDataLoop;

        public virtual extern event _ISelleTixEvents_RemoveParameterFromDataLoopEventHandler RemoveParameterFromDataLoop;

        public virtual extern event _ISelleTixEvents_RemoveAllParametersFromDataLoopEventHandler RemoveAllParametersFromDataLoop;

        public virtual extern event _ISelleTixEvents_ParameterSelectedEventHandler ParameterSelected;

        public virtual extern event _ISelleTixEvents_ParameterEditRequestEventHandler ParameterEditRequest;

        public virtual extern event _ISelleTixEvents_ApplicationHelpRequestedEventHandler ApplicationHelpRequested;

        public virtual extern event _ISelleTixEvents_SendParameterEventHandler SendParameter;
    }
}
