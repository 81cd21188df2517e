/*
 * Declares the .NET side of a COM control: a creatable class, four versions of its dual interface,
 * the event interface it raises, and the records and enums passed between them. Calls on
 * SelleTixClass go through the runtime's COM interop to the object registered under its class
 * Guid, and nothing here has a managed body. The host pushes data in with UpdateParameterValue and
 * UpdateParameterInfo. The control asks for data back through _ISelleTixEvents, for example
 * ParameterValueRequest and ParameterWriteRequest, whose handlers answer with an
 * enmParameterStatus. Each interface version repeats all earlier members in the same order and
 * with the same DispIds, so that order and those ids must stay fixed for calls to reach the right
 * slot.
 */
namespace ValsaLia {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl)]
    [Guid("47545E15-7525-4C58-9A97-135319C9DA16")]
    [ComSourceInterfaces("ValsaLia._ISelleTixEvents\0\0")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public partial class SelleTixClass : ISelleTix4, SelleTix, _ISelleTixEvents_Event {
        
        /// <summary>
        /// Hands back the parameter numbers as an untyped System.Array. This declaration does not
        /// fix the element type, so callers cast each element. DispId 12 is the same in all four
        /// interface versions.
        /// </summary>
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Parameters(out System.Array ParameterNumbers);
        
        /// <summary>
        /// Value is 64-bit here, while ParameterValueRequest returns its value through an int. A
        /// value outside int range can be sent in this way but cannot come back through that event.
        /// </summary>
        [DispId(20)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void UpdateParameterValue([In()] int Menu, [In()] int Parameter, [In()] long Value);
        
        /// <summary>
        /// Takes the menu number as int, while MenuNo and HasMenuDiagram use short. A number above
        /// 32767 fits here but not in those.
        /// </summary>
        [DispId(26)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void DisplayMenu([In()] int MenuNumber);
        
        /// <summary>
        /// The class declares only methods, so CanZoomIn, CanZoomOut and ZoomLevel are read through
        /// ISelleTix4 or an earlier interface.
        /// </summary>
        [DispId(27)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ZoomIn();
        
        [DispId(28)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ZoomOut();
        
        [DispId(29)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ZoomReset();
        
        [DispId(30)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void NavigateBack();
        
        /// <summary>
        /// As a parameter of a COM interface method, the bool crosses as a VARIANT_BOOL by default.
        /// </summary>
        [DispId(31)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ShowDiagramKey(bool show);
        
        /// <summary>
        /// The struct is passed by value with [In]. Its BSTR strings and its EnumValues SAFEARRAY
        /// are marshaled into the call, and the caller's copy is not changed by it.
        /// </summary>
        [DispId(32)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void UpdateParameterInfo([In()] ParameterInfo info);
        
        /// <summary>
        /// Takes short, unlike DisplayMenu and HasOptionMenuDiagram, which take int. A menu number
        /// taken from those calls must be narrowed before it is passed here.
        /// </summary>
        [DispId(33)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool HasMenuDiagram([In()] short MenuNumber);
        
        /// <summary>
        /// The file name crosses as a BSTR. LoadFile and Reload are first declared in ISelleTix3.
        /// </summary>
        [DispId(35)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void LoadFile([In()] [MarshalAs(UnmanagedType.BStr)] string bstrFilename);
        
        [DispId(36)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Reload();
        
        /// <summary>
        /// Both arguments are int. Of the methods this class lists, this is the only one whose
        /// DispId, 37, is declared in ISelleTix4 alone.
        /// </summary>
        [DispId(37)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool HasOptionMenuDiagram([In()] int OptionID, [In()] int MenuNumber);
    }
    
    /// <summary>
    /// The newest version, and the first interface SelleTixClass lists. A COM-imported interface
    /// gets vtable slots only for the members it declares itself. Each inherited member is
    /// therefore redeclared with new, in the same order and with the same DispId. Moving or
    /// dropping one shifts every later slot.
    /// </summary>
    [Guid("F6E5139F-E246-4942-93E0-10747891A880")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [ComImport()]
    public interface ISelleTix4 : ISelleTix3 {
        
        /// <summary>
        /// Properties take vtable slots in declaration order, a getter and then a setter. A
        /// get-only property such as ZoomLevel takes one slot.
        /// </summary>
        [DispId(1)]
        new short MenuNo { get; set; }
        
        [DispId(2)]
        new short DriveMode { get; set; }
        
        /// <summary>
        /// On a COM interface, a string property crosses as a BSTR by default.
        /// </summary>
        [DispId(3)]
        new string DiagramsLocation { get; set; }
        
        /// <summary>
        /// The type is ushort, so the value is never negative. It has no setter on any version.
        /// </summary>
        [DispId(4)]
        new ushort ZoomLevel { get; }
        
        [DispId(5)]
        new bool CanZoomIn { get; }
        
        [DispId(6)]
        new bool CanZoomOut { get; }
        
        [DispId(7)]
        new bool ShowNavigationControls { get; set; }
        
        [DispId(8)]
        new bool ShowDiagramKeyButton { get; set; }
        
        [DispId(9)]
        new bool CanNavigateBack { get; }
        
        [DispId(10)]
        new bool CanShowDiagramKey { get; }
        
        [DispId(11)]
        new bool IsShowingDiagramKey { get; }
        
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Parameters(out System.Array ParameterNumbers);
        
        [DispId(13)]
        new bool EditDialogEnabled { get; set; }
        
        [DispId(14)]
        new bool ParameterHelpAvailable { get; set; }
        
        [DispId(15)]
        new bool AppHelpAvailable { get; set; }
        
        [DispId(16)]
        new string DiagramsSubDirectory { get; set; }
        
        [DispId(20)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void UpdateParameterValue([In()] int Menu, [In()] int Parameter, [In()] long Value);
        
        [DispId(26)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void DisplayMenu([In()] int MenuNumber);
        
        [DispId(27)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void ZoomIn();
        
        [DispId(28)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void ZoomOut();
        
        [DispId(29)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void ZoomReset();
        
        [DispId(30)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void NavigateBack();
        
        [DispId(31)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void ShowDiagramKey(bool show);
        
        [DispId(32)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void UpdateParameterInfo([In()] ParameterInfo info);
        
        [DispId(33)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool HasMenuDiagram([In()] short MenuNumber);
        
        /// <summary>
        /// Language sits between HasMenuDiagram and LoadFile, matching its place in ISelleTix3 and
        /// ISelleTix2.
        /// </summary>
        [DispId(34)]
        new string Language { get; set; }
        
        [DispId(35)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void LoadFile([In()] [MarshalAs(UnmanagedType.BStr)] string bstrFilename);
        
        [DispId(36)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Reload();
        
        /// <summary>
        /// Only this version adds option-menu lookup, so it is the one member here declared without
        /// "new". Callers holding only an older interface cannot reach it and must cast to
        /// ISelleTix4 first.
        /// </summary>
        [DispId(37)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool HasOptionMenuDiagram([In()] int OptionID, [In()] int MenuNumber);
    }
    
    /// <summary>
    /// Adds file loading and reloading on top of ISelleTix2. The members above LoadFile repeat the
    /// earlier layout slot for slot.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [Guid("BC73A3C3-739A-4BF4-8653-72D9C6696F49")]
    [ComImport()]
    public interface ISelleTix3 : ISelleTix2 {
        
        /// <summary>
        /// Redeclared first so that MenuNo keeps the first slot after the IUnknown and IDispatch
        /// methods, which a dual interface always begins with.
        /// </summary>
        [DispId(1)]
        new short MenuNo { get; set; }
        
        [DispId(2)]
        new short DriveMode { get; set; }
        
        [DispId(3)]
        new string DiagramsLocation { get; set; }
        
        [DispId(4)]
        new ushort ZoomLevel { get; }
        
        [DispId(5)]
        new bool CanZoomIn { get; }
        
        [DispId(6)]
        new bool CanZoomOut { get; }
        
        [DispId(7)]
        new bool ShowNavigationControls { get; set; }
        
        [DispId(8)]
        new bool ShowDiagramKeyButton { get; set; }
        
        [DispId(9)]
        new bool CanNavigateBack { get; }
        
        [DispId(10)]
        new bool CanShowDiagramKey { get; }
        
        [DispId(11)]
        new bool IsShowingDiagramKey { get; }
        
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Parameters(out System.Array ParameterNumbers);
        
        [DispId(13)]
        new bool EditDialogEnabled { get; set; }
        
        [DispId(14)]
        new bool ParameterHelpAvailable { get; set; }
        
        [DispId(15)]
        new bool AppHelpAvailable { get; set; }
        
        [DispId(16)]
        new string DiagramsSubDirectory { get; set; }
        
        [DispId(20)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void UpdateParameterValue([In()] int Menu, [In()] int Parameter, [In()] long Value);
        
        [DispId(26)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void DisplayMenu([In()] int MenuNumber);
        
        [DispId(27)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void ZoomIn();
        
        [DispId(28)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void ZoomOut();
        
        [DispId(29)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void ZoomReset();
        
        [DispId(30)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void NavigateBack();
        
        [DispId(31)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void ShowDiagramKey(bool show);
        
        [DispId(32)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void UpdateParameterInfo([In()] ParameterInfo info);
        
        [DispId(33)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool HasMenuDiagram([In()] short MenuNumber);
        
        [DispId(34)]
        new string Language { get; set; }
        
        /// <summary>
        /// There is no new here, because ISelleTix2 declares neither LoadFile nor Reload, so
        /// nothing is hidden.
        /// </summary>
        [DispId(35)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void LoadFile([In()] [MarshalAs(UnmanagedType.BStr)] string bstrFilename);
        
        [DispId(36)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reload();
    }
    
    /// <summary>
    /// Adds HasMenuDiagram and Language to the base interface. The inherited members are restated
    /// first to keep the vtable order.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [Guid("320FE1E0-2D73-43ED-950D-F52F0002E945")]
    [ComImport()]
    public interface ISelleTix2 : ISelleTix {
        
        [DispId(1)]
        new short MenuNo { get; set; }
        
        [DispId(2)]
        new short DriveMode { get; set; }
        
        [DispId(3)]
        new string DiagramsLocation { get; set; }
        
        [DispId(4)]
        new ushort ZoomLevel { get; }
        
        [DispId(5)]
        new bool CanZoomIn { get; }
        
        [DispId(6)]
        new bool CanZoomOut { get; }
        
        [DispId(7)]
        new bool ShowNavigationControls { get; set; }
        
        [DispId(8)]
        new bool ShowDiagramKeyButton { get; set; }
        
        [DispId(9)]
        new bool CanNavigateBack { get; }
        
        [DispId(10)]
        new bool CanShowDiagramKey { get; }
        
        [DispId(11)]
        new bool IsShowingDiagramKey { get; }
        
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Parameters(out System.Array ParameterNumbers);
        
        [DispId(13)]
        new bool EditDialogEnabled { get; set; }
        
        [DispId(14)]
        new bool ParameterHelpAvailable { get; set; }
        
        [DispId(15)]
        new bool AppHelpAvailable { get; set; }
        
        [DispId(16)]
        new string DiagramsSubDirectory { get; set; }
        
        [DispId(20)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void UpdateParameterValue([In()] int Menu, [In()] int Parameter, [In()] long Value);
        
        [DispId(26)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void DisplayMenu([In()] int MenuNumber);
        
        [DispId(27)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void ZoomIn();
        
        [DispId(28)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void ZoomOut();
        
        [DispId(29)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void ZoomReset();
        
        [DispId(30)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void NavigateBack();
        
        [DispId(31)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void ShowDiagramKey(bool show);
        
        [DispId(32)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void UpdateParameterInfo([In()] ParameterInfo info);
        
        /// <summary>
        /// HasMenuDiagram and Language carry no new because ISelleTix declares neither. Their
        /// DispIds, 33 and 34, continue after UpdateParameterInfo's 32.
        /// </summary>
        [DispId(33)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool HasMenuDiagram([In()] short MenuNumber);
        
        [DispId(34)]
        string Language { get; set; }
    }
    
    /// <summary>
    /// The base layout that every later version repeats, with DispIds 1 to 16, then 20, then 26 to
    /// 32. The ids are not consecutive, so an id cannot be derived from a member's position.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [Guid("2165CCDC-49E4-4D34-8DE7-CD40D57010BF")]
    [ComImport()]
    public interface ISelleTix {
        
        [DispId(1)]
        short MenuNo { get; set; }
        
        [DispId(2)]
        short DriveMode { get; set; }
        
        [DispId(3)]
        string DiagramsLocation { get; set; }
        
        [DispId(4)]
        ushort ZoomLevel { get; }
        
        [DispId(5)]
        bool CanZoomIn { get; }
        
        [DispId(6)]
        bool CanZoomOut { get; }
        
        [DispId(7)]
        bool ShowNavigationControls { get; set; }
        
        [DispId(8)]
        bool ShowDiagramKeyButton { get; set; }
        
        [DispId(9)]
        bool CanNavigateBack { get; }
        
        [DispId(10)]
        bool CanShowDiagramKey { get; }
        
        [DispId(11)]
        bool IsShowingDiagramKey { get; }
        
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Parameters(out System.Array ParameterNumbers);
        
        [DispId(13)]
        bool EditDialogEnabled { get; set; }
        
        [DispId(14)]
        bool ParameterHelpAvailable { get; set; }
        
        [DispId(15)]
        bool AppHelpAvailable { get; set; }
        
        [DispId(16)]
        string DiagramsSubDirectory { get; set; }
        
        [DispId(20)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void UpdateParameterValue([In()] int Menu, [In()] int Parameter, [In()] long Value);
        
        [DispId(26)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DisplayMenu([In()] int MenuNumber);
        
        [DispId(27)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ZoomIn();
        
        [DispId(28)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ZoomOut();
        
        [DispId(29)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ZoomReset();
        
        [DispId(30)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void NavigateBack();
        
        [DispId(31)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ShowDiagramKey(bool show);
        
        /// <summary>
        /// This is the last base member, at DispId 32.
        /// </summary>
        [DispId(32)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void UpdateParameterInfo([In()] ParameterInfo info);
    }
    
    /// <summary>
    /// Sequential layout with Pack=8 fixes field order and alignment to match the COM record.
    /// Fields cannot be reordered, added or retyped without changing that layout. Under Pack=8 the
    /// 64-bit CurrentValue lands on an 8-byte boundary.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=8)]
    [Guid("EAD087C5-3CBA-4D75-8FD5-058F39F588AA")]
    public struct ParameterInfo {
        
        public int MenuNumber;
        
        public int ParameterNumber;
        
        /// <summary>
        /// IsValid and the fields from Readable to AddedToDataLoop are 16-bit integers, not bool.
        /// The marshaler does no bool conversion on them, and callers see the raw numbers.
        /// </summary>
        public short IsValid;
        
        /// <summary>
        /// A number outside 0, 1, 2 and 4 still stores here without error but matches no named
        /// member.
        /// </summary>
        public enmParameterType Type;
        
        [MarshalAs(UnmanagedType.BStr)]
        public string Caption;
        
        [MarshalAs(UnmanagedType.BStr)]
        public string Description;
        
        [MarshalAs(UnmanagedType.BStr)]
        public string Units;
        
        /// <summary>
        /// Minimum, Maximum and Default are int while CurrentValue is long. The current value can
        /// therefore hold numbers the range fields cannot.
        /// </summary>
        public int Minimum;
        
        public int Maximum;
        
        public int Default;
        
        public long CurrentValue;
        
        public ushort Precision;
        
        public short Readable;
        
        public short Writable;
        
        public short Protected;
        
        public short Destination;
        
        public short NoDefault;
        
        public short Cloneable;
        
        public short RatingDependent;
        
        public short AddedToDataLoop;
        
        public enmDisplayFormats DisplayFormat;
        
        public ushort Size;
        
        /// <summary>
        /// Marshaled as a SAFEARRAY of VT_RECORD with ParameterEnumInfo as the element type. The
        /// field is typed only as System.Array, so each element read from it must be cast to
        /// ParameterEnumInfo.
        /// </summary>
        [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_RECORD, SafeArrayUserDefinedSubType=typeof(ParameterEnumInfo))]
        public System.Array EnumValues;
    }
    
    /// <summary>
    /// One entry of ParameterInfo.EnumValues, an int value paired with two BSTR strings. Its Pack=4
    /// differs from ParameterInfo's Pack=8, and each struct keeps its own record layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    [Guid("9114B6E9-AD67-448F-876C-6FD14C34BCEB")]
    public struct ParameterEnumInfo {
        
        public int Value;
        
        [MarshalAs(UnmanagedType.BStr)]
        public string ShortString;
        
        [MarshalAs(UnmanagedType.BStr)]
        public string LongString;
    }
    
    /// <summary>
    /// The control's outgoing interface, named in SelleTixClass's ComSourceInterfaces. Because it
    /// is dispatch-only, the control reaches handlers through IDispatch by DispId. The ids 1 to 14,
    /// not the member order, decide which handler a call reaches.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [Guid("A6EBBE6F-67B5-4035-8D7A-EDBEAD6C7F0F")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport()]
    public interface _ISelleTixEvents {
        
        /// <summary>
        /// With PreserveSig on every member, the declared return type is the real return value. It
        /// is not an HRESULT that the runtime turns into an exception.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void DiagramChanged();
        
        [DispId(2)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ZoomLevelChanged();
        
        /// <summary>
        /// The status comes back directly, and Success is zero. Value and Dpos are out parameters,
        /// so a handler must assign both on every path, including the error returns.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: ComAliasName("ValsaLia.enmParameterStatus")]
        enmParameterStatus ParameterValueRequest([In()] int Menu, [In()] int Parameter, [In()] bool Immediate, out int Value, out ushort Dpos);
        
        /// <summary>
        /// Carries the value as long and Dpos as ushort. The returned status, such as ErrorReadOnly
        /// or ErrorOverrange, goes straight back to the control as the call's result.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: ComAliasName("ValsaLia.enmParameterStatus")]
        enmParameterStatus ParameterWriteRequest([In()] int Menu, [In()] int Parameter, [In()] long Value, [In()] ushort Dpos);
        
        [DispId(5)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ParameterHelpRequested([In()] int Menu, [In()] int Parameter);
        
        /// <summary>
        /// Flags has the values 0, 1 and 2. The enum has no [Flags] attribute and no named member
        /// for 1 and 2 together.
        /// </summary>
        [DispId(6)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ParameterInfoRequest([In()] System.Array ParameterNumbers, [In()] [ComAliasName("ValsaLia.enmParameterInfoRequestFlags")] enmParameterInfoRequestFlags Flags);
        
        /// <summary>
        /// This event and its single-parameter siblings pass the same menu and parameter pair, in
        /// the order UpdateParameterValue takes them.
        /// </summary>
        [DispId(7)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void AddParameterToDataLoop([In()] int Menu, [In()] int Parameter);
        
        /// <summary>
        /// This is the array form of AddParameterToDataLoop. As with Parameters, this declaration
        /// does not fix the element type of ParameterNumbers.
        /// </summary>
        [DispId(8)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void AddParametersToDataLoop([In()] System.Array ParameterNumbers);
        
        [DispId(9)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void RemoveParameterFromDataLoop([In()] int Menu, [In()] int Parameter);
        
        [DispId(10)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void RemoveAllParametersFromDataLoop();
        
        [DispId(11)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ParameterSelected([In()] int Menu, [In()] int Parameter);
        
        [DispId(12)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ParameterEditRequest([In()] int Menu, [In()] int Parameter);
        
        [DispId(13)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ApplicationHelpRequested();
        
        /// <summary>
        /// SendParameter carries the highest event id, 14. Like every void event here, the control
        /// gets nothing back from the handler.
        /// </summary>
        [DispId(14)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SendParameter([In()] int Menu, [In()] int Parameter);
    }
    
    /// <summary>
    /// Delegates used by the event wrapper for _ISelleTixEvents. Each signature must match its sink
    /// method exactly, including out parameters and return type.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ISelleTixEvents_DiagramChangedEventHandler();
    
    /// <summary>
    /// ComVisible(false) keeps these delegates out of the assembly's COM-visible types. They are
    /// used only by managed subscribers.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ISelleTixEvents_ZoomLevelChangedEventHandler();
    
    /// <summary>
    /// A subscriber's return value becomes the status the control receives. C# requires Value and
    /// Dpos to be set before the handler returns.
    /// </summary>
    [ComVisible(false)]
    [return: ComAliasName("ValsaLia.enmParameterStatus")]
    public delegate enmParameterStatus _ISelleTixEvents_ParameterValueRequestEventHandler([In()] int Menu, [In()] int Parameter, [In()] bool Immediate, out int Value, out ushort Dpos);
    
    [ComVisible(false)]
    [return: ComAliasName("ValsaLia.enmParameterStatus")]
    public delegate enmParameterStatus _ISelleTixEvents_ParameterWriteRequestEventHandler([In()] int Menu, [In()] int Parameter, [In()] long Value, [In()] ushort Dpos);
    
    [ComVisible(false)]
    public delegate void _ISelleTixEvents_ParameterHelpRequestedEventHandler([In()] int Menu, [In()] int Parameter);
    
    [ComVisible(false)]
    public delegate void _ISelleTixEvents_ParameterInfoRequestEventHandler([In()] System.Array ParameterNumbers, [In()] [ComAliasName("ValsaLia.enmParameterInfoRequestFlags")] enmParameterInfoRequestFlags Flags);
    
    [ComVisible(false)]
    public delegate void _ISelleTixEvents_AddParameterToDataLoopEventHandler([In()] int Menu, [In()] int Parameter);
    
    [ComVisible(false)]
    public delegate void _ISelleTixEvents_AddParametersToDataLoopEventHandler([In()] System.Array ParameterNumbers);
    
    [ComVisible(false)]
    public delegate void _ISelleTixEvents_RemoveParameterFromDataLoopEventHandler([In()] int Menu, [In()] int Parameter);
    
    [ComVisible(false)]
    public delegate void _ISelleTixEvents_RemoveAllParametersFromDataLoopEventHandler();
    
    [ComVisible(false)]
    public delegate void _ISelleTixEvents_ParameterSelectedEventHandler([In()] int Menu, [In()] int Parameter);
    
    [ComVisible(false)]
    public delegate void _ISelleTixEvents_ParameterEditRequestEventHandler([In()] int Menu, [In()] int Parameter);
    
    [ComVisible(false)]
    public delegate void _ISelleTixEvents_ApplicationHelpRequestedEventHandler();
    
    [ComVisible(false)]
    public delegate void _ISelleTixEvents_SendParameterEventHandler([In()] int Menu, [In()] int Parameter);
    
    /// <summary>
    /// The values are 0, 1, 2 and 4, and no member has 3. ParameterInfo.Type holds this enum.
    /// </summary>
    [Guid("27E03DDF-91F2-472E-AFB6-7A410CCECB0E")]
    public enum enmParameterType {
        
        ParTypeBit = 0,
        
        ParTypeEnum = 1,
        
        ParTypeNumeric = 2,
        
        ParTypeString = 4,
    }
    
    /// <summary>
    /// Nine consecutive formats from 0 to 8, stored in ParameterInfo.DisplayFormat.
    /// </summary>
    [Guid("99ED4D7C-831C-4020-B2A9-96D0EC2E5889")]
    public enum enmDisplayFormats {
        
        dfStandard = 0,
        
        dfDate = 1,
        
        dfTime = 2,
        
        dfChar = 3,
        
        dfBinary = 4,
        
        dfIPAddr = 5,
        
        dfMACAddr = 6,
        
        dfVersion = 7,
        
        dfSlotMenuPar = 8,
    }
    
    /// <summary>
    /// Success is 0, the errors run from 1 to 5 and then jump to 10. The numbers 6 to 9 match no
    /// name.
    /// </summary>
    [Guid("54330A3C-FF78-480E-9D4D-E0C62EE313D7")]
    public enum enmParameterStatus {
        
        Success = 0,
        
        ErrorTimeout = 1,
        
        ErrorUnknown = 2,
        
        ErrorReadOnly = 3,
        
        ErrorWriteOnly = 4,
        
        ErrorOverrange = 5,
        
        ErrorGeneralFail = 10,
    }
    
    [Guid("A91FE533-CC89-4CD2-B69E-FE82FE6837DF")]
    public enum enmParameterInfoRequestFlags {
        
        ParamInfoNone = 0,
        
        ParamInfoNotifyOfUpdates = 1,
        
        ParamInfoAddToDataLoop = 2,
    }
    
    /// <summary>
    /// Same names and values as enmParameterStatus, but a separate type. Converting between the two
    /// needs an explicit cast, and the event signatures use enmParameterStatus.
    /// </summary>
    public enum __MIDL___MIDL_itf_MeldeTia_0000_0004_0001 {
        
        Success = 0,
        
        ErrorTimeout = 1,
        
        ErrorUnknown = 2,
        
        ErrorReadOnly = 3,
        
        ErrorWriteOnly = 4,
        
        ErrorOverrange = 5,
        
        ErrorGeneralFail = 10,
    }
    
    /// <summary>
    /// Matches enmParameterInfoRequestFlags value for value. ParameterInfoRequest takes the enm
    /// type, not this one.
    /// </summary>
    public enum __MIDL___MIDL_itf_MeldeTia_0000_0004_0002 {
        
        ParamInfoNone = 0,
        
        ParamInfoNotifyOfUpdates = 1,
        
        ParamInfoAddToDataLoop = 2,
    }
}
