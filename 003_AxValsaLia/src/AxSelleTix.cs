/*
 * Hosts a COM ActiveX control inside Windows Forms through AxHost and exposes its dispatch
 * interface as ordinary .NET properties, methods and events. AttachInterfaces stores the created
 * object, cast to ISelleTix4, in ocx, and every property and method forwards straight to that
 * field after checking it is not null. CreateSink uses the same field to connect an event
 * multicaster to the object's _ISelleTixEvents connection point, and DetachSink disconnects it
 * through the stored cookie. Events coming back from the control reach subscribers through the
 * internal RaiseOn methods, which re-raise them as the public events declared here.
 */
namespace AxValsaLia
{
   using ValsaLia;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System;
    using System.Windows.Forms;
    
    
    /// <summary>
    /// The ClsidAttribute tells AxHost which COM class to create and must match the string passed
    /// to the base constructor. DefaultEvent makes DiagramChanged the handler the designer creates
    /// when the control is double-clicked.
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(true)]
    [AxHost.ClsidAttribute("{47545e15-7525-4c58-9a97-135319c9da16}")]
    [System.ComponentModel.DefaultEvent("DiagramChanged")]
    public class AxSelleTix : AxHost
    {
        /// <summary>
        /// Typed interface pointer to the live control; null until AttachInterfaces casts
        /// successfully, and every member below checks it before forwarding a call.
        /// </summary>
        private ISelleTix4 ocx;
        
        /// <summary>
        /// Kept in a field so the sink object stays referenced for as long as it is connected to
        /// the control's connection point.
        /// </summary>
        private AxSelleTixEventMulticaster eventMulticaster;
        
        /// <summary>
        /// Handle for the connection made in CreateSink; DetachSink needs it to disconnect, so it
        /// must survive between the two calls.
        /// </summary>
        private AxHost.ConnectionPointCookie cookie;
        
        /// <summary>
        /// AxHost takes the class id as a string here; it has to be the same id as the
        /// ClsidAttribute on the class.
        /// </summary>
        public AxSelleTix() : 
                base("47545e15-7525-4c58-9a97-135319c9da16")
        {
        }
        
        /// <summary>
        /// DispId ties the property to the member with that dispatch id on the COM interface.
        /// Hidden serialization keeps the designer from writing the value into form initialization
        /// code, where reading it would need a live control and would throw.
        /// </summary>
        [DispId(1)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual short MenuNo
        {
            get
            {
                if ((this.ocx == null))
                {
                    // Reached when the control was never created or the cast in AttachInterfaces
                    // failed; the exception names the member and the kind of access so the caller
                    // can tell a get from a set.
                    throw new AxHost.InvalidActiveXStateException("MenuNo", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.MenuNo;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MenuNo", AxHost.ActiveXInvokeKind.PropertySet);
                }
                // The value goes to the control unchanged; any range checking on the short happens
                // on the COM side, not in this wrapper.
                this.ocx.MenuNo = value;
            }
        }
        
        [DispId(2)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual short DriveMode
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("DriveMode", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                // Read fresh from the control on each access; the wrapper caches nothing.
                return this.ocx.DriveMode;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("DriveMode", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.DriveMode = value;
            }
        }
        
        [DispId(3)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual string DiagramsLocation
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("DiagramsLocation", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.DiagramsLocation;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("DiagramsLocation", AxHost.ActiveXInvokeKind.PropertySet);
                }
                // A null string is passed on to the control as is; the wrapper does no path
                // checking.
                this.ocx.DiagramsLocation = value;
            }
        }
        
        /// <summary>
        /// Read-only in this wrapper: there is no setter, so the zoom level can only be changed
        /// through the control's own methods.
        /// </summary>
        [DispId(4)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual ushort ZoomLevel
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ZoomLevel", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.ZoomLevel;
            }
        }
        
        /// <summary>
        /// Like the other Can and Is properties, this is a read-only query forwarded to the control
        /// on each access, so its value can change between two reads.
        /// </summary>
        [DispId(5)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual bool CanZoomIn
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("CanZoomIn", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.CanZoomIn;
            }
        }
        
        [DispId(6)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual bool CanZoomOut
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("CanZoomOut", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.CanZoomOut;
            }
        }
        
        /// <summary>
        /// Settable flag forwarded to the control; the getter and setter each repeat the null
        /// check, so neither can run before the control exists.
        /// </summary>
        [DispId(7)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual bool ShowNavigationControls
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ShowNavigationControls", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.ShowNavigationControls;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ShowNavigationControls", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.ShowNavigationControls = value;
            }
        }
        
        [DispId(8)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual bool ShowDiagramKeyButton
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ShowDiagramKeyButton", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.ShowDiagramKeyButton;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ShowDiagramKeyButton", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.ShowDiagramKeyButton = value;
            }
        }
        
        [DispId(9)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual bool CanNavigateBack
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("CanNavigateBack", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.CanNavigateBack;
            }
        }
        
        [DispId(10)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual bool CanShowDiagramKey
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("CanShowDiagramKey", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.CanShowDiagramKey;
            }
        }
        
        [DispId(11)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual bool IsShowingDiagramKey
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("IsShowingDiagramKey", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.IsShowingDiagramKey;
            }
        }
        
        /// <summary>
        /// Same forwarding pattern as the other settable flags: get and set each check ocx and then
        /// call the control directly.
        /// </summary>
        [DispId(13)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual bool EditDialogEnabled
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("EditDialogEnabled", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.EditDialogEnabled;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("EditDialogEnabled", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.EditDialogEnabled = value;
            }
        }
        
        [DispId(14)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual bool ParameterHelpAvailable
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ParameterHelpAvailable", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.ParameterHelpAvailable;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ParameterHelpAvailable", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.ParameterHelpAvailable = value;
            }
        }
        
        [DispId(15)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual bool AppHelpAvailable
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("AppHelpAvailable", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.AppHelpAvailable;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("AppHelpAvailable", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.AppHelpAvailable = value;
            }
        }
        
        /// <summary>
        /// Separate from DiagramsLocation; both strings are stored by the control, not by this
        /// wrapper.
        /// </summary>
        [DispId(16)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual string DiagramsSubDirectory
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("DiagramsSubDirectory", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.DiagramsSubDirectory;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("DiagramsSubDirectory", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.DiagramsSubDirectory = value;
            }
        }
        
        /// <summary>
        /// Passed to the control unchanged as a string; the wrapper does not validate its format.
        /// </summary>
        [DispId(34)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual string Language
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("Language", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Language;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("Language", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Language = value;
            }
        }

        /// <summary>
        /// Plain .NET events with no custom add or remove logic; they fire only when the matching
        /// internal RaiseOn method is called.
        /// </summary>
        public event System.EventHandler DiagramChanged;

        public event System.EventHandler ZoomLevelChanged;

        /// <summary>
        /// The handler for this event returns an enmParameterStatus, which
        /// RaiseOnParameterValueRequest hands back to its caller.
        /// </summary>
        public event _ISelleTixEvents_ParameterValueRequestEventHandler ParameterValueRequest;

        /// <summary>
        /// Also returns an enmParameterStatus; with no handler attached, the caller receives the
        /// enum's default value.
        /// </summary>
        public event _ISelleTixEvents_ParameterWriteRequestEventHandler ParameterWriteRequest;

        public event _ISelleTixEvents_ParameterHelpRequestedEventHandler ParameterHelpRequested;

        public event _ISelleTixEvents_ParameterInfoRequestEventHandler ParameterInfoRequest;

        public event _ISelleTixEvents_AddParameterToDataLoopEventHandler AddParameterToDataLoop;

        public event _ISelleTixEvents_AddParametersToDataLoopEventHandler AddParametersToDataLoop;

        public event _ISelleTixEvents_RemoveParameterFromDataLoopEventHandler RemoveParameterFromDataLoop;

        /// <summary>
        /// Uses the plain EventHandler signature, so it carries no arguments beyond sender and
        /// EventArgs.
        /// </summary>
        public event System.EventHandler RemoveAllParametersFromDataLoop;

        public event _ISelleTixEvents_ParameterSelectedEventHandler ParameterSelected;
        
        public event _ISelleTixEvents_ParameterEditRequestEventHandler ParameterEditRequest;
        
        public event System.EventHandler ApplicationHelpRequested;
        
        public event _ISelleTixEvents_SendParameterEventHandler SendParameter;
        
        /// <summary>
        /// The control fills the out array; the wrapper passes it through without copying it or
        /// checking its element type.
        /// </summary>
        public virtual void Parameters(out System.Array parameterNumbers)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("Parameters", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.Parameters(out parameterNumbers);
        }
        
        /// <summary>
        /// The value is a 64-bit long in C#, wider than the int menu and parameter numbers that
        /// identify the target.
        /// </summary>
        public virtual void UpdateParameterValue(int menu, int parameter, long value)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("UpdateParameterValue", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.UpdateParameterValue(menu, parameter, value);
        }
        
        /// <summary>
        /// Takes an int menu number, whereas MenuNo and HasMenuDiagram use short, so callers moving
        /// numbers between them must cast.
        /// </summary>
        public virtual void DisplayMenu(int menuNumber)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("DisplayMenu", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.DisplayMenu(menuNumber);
        }
        
        /// <summary>
        /// ZoomIn, ZoomOut and ZoomReset return nothing; callers can read CanZoomIn, CanZoomOut and
        /// ZoomLevel before or after calling them.
        /// </summary>
        public virtual void ZoomIn()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("ZoomIn", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ZoomIn();
        }
        
        public virtual void ZoomOut()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("ZoomOut", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ZoomOut();
        }
        
        public virtual void ZoomReset()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("ZoomReset", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ZoomReset();
        }
        
        /// <summary>
        /// No result is returned; CanNavigateBack can be read before calling this.
        /// </summary>
        public virtual void NavigateBack()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("NavigateBack", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.NavigateBack();
        }
        
        public virtual void ShowDiagramKey(bool show)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("ShowDiagramKey", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ShowDiagramKey(show);
        }
        
        /// <summary>
        /// The ParameterInfo object is handed to the control as is; the wrapper neither copies nor
        /// validates it.
        /// </summary>
        public virtual void UpdateParameterInfo(ValsaLia.ParameterInfo info)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("UpdateParameterInfo", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.UpdateParameterInfo(info);
        }
        
        /// <summary>
        /// Menu number is a short here, for example HasMenuDiagram((short)12) from an int variable.
        /// </summary>
        public virtual bool HasMenuDiagram(short menuNumber)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("HasMenuDiagram", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The COM result is returned as the bool the interface declares; no conversion happens
            // in the wrapper.
            bool returnValue = this.ocx.HasMenuDiagram(menuNumber);
            return returnValue;
        }
        
        /// <summary>
        /// The file name is forwarded unchanged, including a null or relative path; any error
        /// loading the file comes from the control.
        /// </summary>
        public virtual void LoadFile(string bstrFilename)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("LoadFile", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.LoadFile(bstrFilename);
        }
        
        public virtual void Reload()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("Reload", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.Reload();
        }
        
        /// <summary>
        /// Unlike HasMenuDiagram, both arguments here are ints, so no cast is needed for the menu
        /// number.
        /// </summary>
        public virtual bool HasOptionMenuDiagram(int optionID, int menuNumber)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("HasOptionMenuDiagram", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            bool returnValue = this.ocx.HasOptionMenuDiagram(optionID, menuNumber);
            return returnValue;
        }

        /// <summary>
        /// Builds the sink and connects it to the control's event interface using ocx, so it
        /// depends on AttachInterfaces having set that field.
        /// </summary>
        protected override void CreateSink()
        {
            try
            {
                // The multicaster is constructed with this control so events arriving from COM can
                // be routed back to it.
                this.eventMulticaster = new AxSelleTixEventMulticaster(this);
                // ConnectionPointCookie finds the connection point for _ISelleTixEvents on the
                // control and advises it with the multicaster; if this throws, the exception is
                // discarded and the cookie stays unset, so no events are raised.
                this.cookie = new AxHost.ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(_ISelleTixEvents));
            }
            catch (System.Exception ex)
            {
            }
        }
        
        /// <summary>
        /// Breaks the event connection made in CreateSink, using the stored cookie.
        /// </summary>
        protected override void DetachSink()
        {
            try
            {
                // If CreateSink never assigned the cookie, this call throws and the catch below
                // discards the exception, so detaching never stops teardown.
                this.cookie.Disconnect();
            }
            catch (System.Exception ex)
            {
            }
        }
        
        /// <summary>
        /// If the object does not support ISelleTix4, the cast fails, the error is swallowed
        /// and ocx stays null. From then on every member throws InvalidActiveXStateException
        /// instead of failing here.
        /// </summary>
        protected override void AttachInterfaces()
        {
            try
            {
                // The explicit cast on the COM object returned by GetOcx asks it for the
                // ISelleTix4 interface.
                this.ocx = ((ISelleTix4)(this.GetOcx()));
            }
            catch (System.Exception ex)
            {
            }
        }
        
        /// <summary>
        /// Each RaiseOn method copies the event delegate to a local first, so the null check and
        /// the invoke use the same delegate even if a handler is removed in between.
        /// </summary>
        internal void RaiseOnDiagramChanged(object sender, System.EventArgs e)
        {
            // A null delegate means no subscribers, and the event is then silently dropped.
            System.EventHandler eh = DiagramChanged;
            if ((eh != null))
            {
                eh(sender, e);
            }
        }
        
        internal void RaiseOnZoomLevelChanged(object sender, System.EventArgs e)
        {
            System.EventHandler eh = ZoomLevelChanged;
            if ((eh != null))
            {
                eh(sender, e);
            }
        }
        
        /// <summary>
        /// Returns the result of invoking the delegate; with several handlers attached, only the
        /// last handler's return value comes back, because multicast invocation returns the final
        /// result.
        /// </summary>
        internal ValsaLia.enmParameterStatus RaiseOnParameterValueRequest(object sender, _ISelleTixEvents_ParameterValueRequestEvent e)
        {
            _ISelleTixEvents_ParameterValueRequestEventHandler eh = ParameterValueRequest;
            if ((eh != null))
            {
                return eh(sender, e);
            }
            // With no subscriber, this returns the default enmParameterStatus, whose underlying
            // value is zero.
            return default(ValsaLia.enmParameterStatus);
        }
        
        /// <summary>
        /// Same rule as the value request: the last handler's status wins, and no subscriber yields
        /// the default status.
        /// </summary>
        internal ValsaLia.enmParameterStatus RaiseOnParameterWriteRequest(object sender, _ISelleTixEvents_ParameterWriteRequestEvent e)
        {
            _ISelleTixEvents_ParameterWriteRequestEventHandler eh = ParameterWriteRequest;
            if ((eh != null))
            {
                return eh(sender, e);
            }
            return default(ValsaLia.enmParameterStatus);
        }
        
        /// <summary>
        /// The remaining RaiseOn methods return nothing, so every attached handler runs and no
        /// result is passed back.
        /// </summary>
        internal void RaiseOnParameterHelpRequested(object sender, _ISelleTixEvents_ParameterHelpRequestedEvent e)
        {
            _ISelleTixEvents_ParameterHelpRequestedEventHandler eh = ParameterHelpRequested;
            if ((eh != null))
            {
                eh(sender, e);
            }
        }
        
        internal void RaiseOnParameterInfoRequest(object sender, _ISelleTixEvents_ParameterInfoRequestEvent e)
        {
            _ISelleTixEvents_ParameterInfoRequestEventHandler eh = ParameterInfoRequest;
            if ((eh != null))
            {
                eh(sender, e);
            }
        }
        
        /// <summary>
        /// The single-parameter and multi-parameter add events are separate, so a subscriber that
        /// cares about both must attach to each.
        /// </summary>
        internal void RaiseOnAddParameterToDataLoop(object sender, _ISelleTixEvents_AddParameterToDataLoopEvent e)
        {
            _ISelleTixEvents_AddParameterToDataLoopEventHandler eh = AddParameterToDataLoop;
            if ((eh != null))
            {
                eh(sender, e);
            }
        }
        
        internal void RaiseOnAddParametersToDataLoop(object sender, _ISelleTixEvents_AddParametersToDataLoopEvent e)
        {
            _ISelleTixEvents_AddParametersToDataLoopEventHandler eh = AddParametersToDataLoop;
            if ((eh != null))
            {
                eh(sender, e);
            }
        }
        
        internal void RaiseOnRemoveParameterFromDataLoop(object sender, _ISelleTixEvents_RemoveParameterFromDataLoopEvent e)
        {
            _ISelleTixEvents_RemoveParameterFromDataLoopEventHandler eh = RemoveParameterFromDataLoop;
            if ((eh != null))
            {
                eh(sender, e);
            }
        }
        
        /// <summary>
        /// Uses plain EventArgs; the sender is passed through unchanged from the caller.
        /// </summary>
        internal void RaiseOnRemoveAllParametersFromDataLoop(object sender, System.EventArgs e)
        {
            System.EventHandler eh = RemoveAllParametersFromDataLoop;
            if ((eh != null))
            {
                eh(sender, e);
            }
        }
        
        internal void RaiseOnParameterSelected(object sender, _ISelleTixEvents_ParameterSelectedEvent e)
        {
            _ISelleTixEvents_ParameterSelectedEventHandler eh = ParameterSelected;
            if ((eh != null))
            {
                eh(sender, e);
            }
        }
        
        internal void RaiseOnParameterEditRequest(object sender, _ISelleTixEvents_ParameterEditRequestEvent e)
        {
            _ISelleTixEvents_ParameterEditRequestEventHandler eh = ParameterEditRequest;
            if ((eh != null))
            {
                eh(sender, e);
            }
        }
        
        internal void RaiseOnApplicationHelpRequested(object sender, System.EventArgs e)
        {
            System.EventHandler eh = ApplicationHelpRequested;
            if ((eh != null))
            {
                eh(sender, e);
            }
        }
        
        /// <summary>
        /// Internal like the others, so only code in this assembly can fire the public
        /// SendParameter event.
        /// </summary>
        internal void RaiseOnSendParameter(object sender, _ISelleTixEvents_SendParameterEvent e)
        {
            _ISelleTixEvents_SendParameterEventHandler eh = SendParameter;
            if ((eh != null))
            {
                eh(sender, e);
            }
        }
    }
}
