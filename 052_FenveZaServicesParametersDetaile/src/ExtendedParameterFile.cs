using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;

using FenveZa.Common.Weak;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Services.Devices.Parameters;
using FenveZa.Slots;

namespace FenveZa.Services.Parameters.DetailedParameterFile
{
    /// <summary>
    /// Class ExtendedParameterFile derived from ParameterFileDevice
    /// </summary>
    [ExportAttribute( typeof( IExtendedParameterFile ) )]
    [PartCreationPolicy( CreationPolicy.NonShared)]
    public class ExtendedParameterFile : ParameterFileDevice, IExtendedParameterFile
    {
        #region Private Members

        private readonly WeakEventManager WeakEventManager = new WeakEventManager();
        private readonly SlotCache _slotCache = new SlotCache();

        [ImportAttribute( typeof( IParameterFileService ) )]
        private IParameterFileService _parFileService;


        #endregion Private Members

        #region Constructors

        /// <summary>
        /// Default constructor for class ExtendedParameterFile
        /// </summary>
        public ExtendedParameterFile()
            : base()
        {
            _parameters = new List<IParameter>();
        }



        #endregion Constructors


        #region Properties

        /// <summary>
        /// Gets the full path of the parameter file
        /// </summary>
        public string FullPath
        {
            get
            {
                return ParameterFile.FullPath;
            }
        }

        /// <summary>
        /// Gets/Sets the parameter file type of the parameter file
        /// </summary>
        public ParameterFileType FileType
        {
            get { return ParameterFile.FileType; }
            set { ParameterFile.FileType = value; }
        }

        /// <summary>
        /// Gets/Sets whether the parameter file is read only
        /// </summary>
        public bool IsReadOnly
        {
            get { return ParameterFile.IsReadOnly; }
            set { ParameterFile.IsReadOnly = value; }
        }

        /// <summary>
        /// Gets/Sets whether changes have been made to the parameter file since it was last saved
        /// </summary>
        public bool Modified
        {
            get { return ParameterFile.Modified; }
            set { ParameterFile.Modified = value; }
        }

        /// <summary>
        /// Gets/Sets whether the parameters are saved in numerical order or in classifier order
        /// </summary>
        public bool SaveParametersInNumericalOrder
        {
            get { return ParameterFile.SaveParametersInNumericalOrder; }
            set { ParameterFile.SaveParametersInNumericalOrder = value; }
        }

        /// <summary>
        /// Gets/Sets whether the parameter values are in raw format (no scaling applied)
        /// </summary>
        public bool ValuesAreRaw
        {
            get { return ParameterFile.ValuesAreRaw; }
            set { ParameterFile.ValuesAreRaw = value; }
        }

        #endregion Properties

        #region Methods


        /// <summary>
        /// The base parameterfile object that this class wraps. It provides the unmanaged 
        /// API functionality.
        /// </summary>
        public IParameterFile BaseParameterFile
        {
            get { return ParameterFile; }
        }

        /// <summary>
        /// Gets/Sets the owner of the parameter file
        /// </summary>
        public new object Owner
        {
            get { return ParameterFile.Owner; }
            set
            {
                ParameterFile.Owner = value;
                // The owner is set on the file and on the parameter manager so that both stay in
                // step.
                _parameterManager.Owner = value;

            }
        }

        /// <summary>
        /// Default all the parameter values in the parameter file for the given scope
        /// and modifies the value store.
        /// </summary>
        /// <param name="scope">scope of defaulting</param>
        /// <returns>true if the call succeeds, false if not</returns>
        public new bool Default( DefaultScope scope )
        {
            // A disconnected manager is refused only when a region is set; with a null Region the
            // call still goes on to the manager.
            if ( !_parameterManagerConnected && Region != null )
            {
                return false;
            }

            // Modified is set before the default runs, so the file is marked dirty even when the
            // manager reports failure.
            Modified = true;
            return _parameterManager.Default( Region, scope );
        }

        /// <summary>
        /// Default all the parameter values in the parameter file for the given scope
        /// and modifies the value store.
        /// </summary>
        /// <param name="region">region of defaulting</param>
        /// <param name="scope">scope of defaulting</param>
        /// <returns>true if the call succeeds, false if not</returns>
        public new bool Default( IRegion region, DefaultScope scope  )
        {
            // Same rule as above, applied to the region passed in rather than this device's
            // Region.
            if ( !_parameterManagerConnected && region != null )
            {
                return false;
            }

            Modified = true;
            return _parameterManager.Default( region, scope );
        }

        /// <summary>
        /// Create and empty parameter file
        /// </summary>
        public void Create()
        {
            // Each Create replaces the wrapped file with a new empty one; handlers hooked on the
            // previous file are not unhooked here.
            ParameterFile = _parFileService.CreateEmptyParameterFile();
            ParameterFile.Create();
            // Slot 0 is cached as the base slot data, and the slot cache is cleared because its
            // wrappers belong to the previous file.
            _slotData = ParameterFile.Slot(0);
            _slotCache.Clear();
            HookupParameterFileEvents();
        }

        /// <summary>
        /// Create parameter file from a given file path
        /// </summary>
        /// <param name="filepath">a parameter filepath</param>
        public void Create( string filepath )
        {
            ParameterFile = _parFileService.CreateEmptyParameterFile();
            ParameterFile.Create( filepath );
            _slotData = ParameterFile.Slot(0);
            _slotCache.Clear();
            HookupParameterFileEvents();
        }

        /// <summary>
        /// Create parameter file from a given file path and sets the classifier
        /// </summary>
        /// <param name="fullPath">a parameter filepath</param>
        /// <param name="classifier">classifier</param>
        public void Create( string fullPath, IClassifier classifier )
        {
            Create( fullPath );
            ParameterFile.Classifier = classifier;
            // The manager is initialised only after the classifier is set, since it is built for
            // that classifier.
            InitParameterManager();
            // Create(fullPath) has already hooked the events, so this second call adds
            // OnParameterFilePropertyChanged a second time and each property change is forwarded
            // twice.
            HookupParameterFileEvents();
        }

        /// <summary>
        /// Attach more detailed parameter file object to an existing base object with UPI3+ parameter file data.
        /// </summary>
        /// <param name="parameterFile"></param>
        public void AttachTo( IParameterFile parameterFile )
        {
            ParameterFile = parameterFile;
            // Slot 0 is read here only because the given file has already been loaded.
            _slotData = ParameterFile.Slot( 0 ); // now it has been loaded
            _slotCache.Clear();
            InitParameterManager();
            BuildParameterList();
            HookupParameterFileEvents();
        }

        /// <summary>
        /// Load parameter file from a file 
        /// </summary>
        /// <param name="filepath">parameter file path</param>
        /// <returns>parameter file status</returns>
        public ParameterFileStatus Load(string filepath)
        {
            // Create resets the file and the slot cache before loading, so a failed load leaves an
            // empty file rather than the previous one.
            Create();
            var result = ParameterFile.Load( filepath );
            if ( result == ParameterFileStatus.OK )
            {
                InitParameterManager();
                BuildParameterList();
            }

            return result;
        }

        /// <summary>
        /// Load parameter file from a file and initialise it for the given device
        /// </summary>
        /// <param name="filepath">parameter file path</param>
        /// <param name="device">device the parameter file is loaded for</param>
        /// <returns>parameter file status</returns>
        public ParameterFileStatus LoadForDevice( string filepath, IDevice device )
        {
            Create();
            var result = ParameterFile.Load( filepath );
            // The device classifier is applied even when the load fails; the manager and parameter
            // list are built only on OK.
            ParameterFile.Classifier = device.Classifier;
            if ( result == ParameterFileStatus.OK )
            {
                InitParameterManager( device );
                BuildParameterList();
            }

            return result;
        }

        /// <summary>
        /// Syncs the parameter file from device parameters
        /// </summary>
        /// <param name="device">source device</param>
        /// <param name="options">Parameter file update options.</param>
        public void UpdateFromDevice(IDevice device, ParameterFileUpdateOptions options)
        {
            ParameterFile.UpdateFromDevice(device, options);
        }

        /// <summary>
        /// Save the parameter file. The parameter file path 
        /// must be valid and the parameter file is not read only
        /// </summary>
        /// <returns>the parameter file status</returns>
        public ParameterFileStatus Save()
        {
            return ParameterFile.Save();
        }


        /// <summary>
        /// Save the parameter file file as the given file path
        /// </summary>
        /// <param name="filepath">the parameter file path</param>
        /// <returns>the parameter file status</returns>
        public ParameterFileStatus SaveAs( string filepath )
        {
            return ParameterFile.SaveAs( filepath );
        }

        /// <summary>
        /// Save the device in the parameter file.
        /// </summary>
        /// <param name="device">device whose parameters are to be saved to the file</param>
        /// <returns>the parameter file status</returns>
        public ParameterFileStatus SaveDevice( IDevice device )
        {
            return ParameterFile.SaveDevice( device );
        }

        /// <summary>
        /// Save the device to the parameter file with the given parameter file name.
        /// </summary>
        /// <param name="filename">the target parameter file path</param>
        /// <param name="device">device whose parameters are to be saved to the file</param>
        /// <returns>the parameter file status</returns>
        public ParameterFileStatus SaveDeviceAs( IDevice device, string filename )
        {
            return ParameterFile.SaveDeviceAs( device, filename );
        }

        /// <summary>
        /// Add an option to the parameter file without adding its parameters
        /// </summary>
        /// <param name="slotNumber">slot number</param>
        /// <param name="classifier">classifier which identifies the device</param>
        /// <returns>slot data</returns>
        public new IFileSlotData AddOption( int slotNumber, IClassifier classifier )
        {
            return AddOption( slotNumber, classifier, false );
        }

        /// <summary>
        /// Add an existing device as an option to a parameter file
        /// </summary>
        /// <param name="option">device</param>
        /// <param name="includeParameters">Set to true to include parameters of partial parameter files in virtual backups.</param>
        /// <param name="fallbackSlotNumber">Slot number used as fallback when option has no slot number.</param>
        /// <returns>slot data</returns>
        public IFileSlotData AddOption( IDevice option, bool includeParameters, int fallbackSlotNumber = -1 )
        {
            // A device without a classifier cannot be placed in a slot, so null is returned
            // instead of throwing.
            if ( option == null || option.Classifier == null )
            {
                return null;
            }

            // Use device specific slot number if available, option.SlotNumber could also be 0 which is default value
            int slotNumber = ( option.SlotNumber == -1 ) ? fallbackSlotNumber : option.SlotNumber;

            return AddOption( slotNumber, option.Classifier, includeParameters );
        }

        /// <summary>
        /// Add an option to the parameter file
        /// </summary>
        /// <param name="slotNumber">slot number</param>
        /// <param name="classifier">classifier which identifies the device</param>
        /// <param name="addAllParameters">enables adding parameters if that's what the optionslot supports</param>
        /// <returns>slot data</returns>
        public new IFileSlotData AddOption( int slotNumber, IClassifier classifier, bool addAllParameters )
        {
            if( slotNumber <= 0 )
            {
                throw new ArgumentOutOfRangeException( "slotNumber" );
            }

            // The cached wrapper for this slot is disposed and dropped first, so the next
            // GetOption builds a fresh wrapper over the new slot data instead of returning one
            // bound to the old option.
            _slotCache.Remove( slotNumber );

            // The previous classifier is captured before AddOption replaces the slot, so
            // OptionChanged can report both the old and the new classifier; it stays null when the
            // slot was empty.
            IClassifier origClassifier = null;
            if ( ParameterFile.Slot( slotNumber ) != null )
            {
                origClassifier = ParameterFile.Slot( slotNumber ).Classifier;
            }

            // A null result from the base file means the option was not added; the method then
            // returns null and raises no OptionChanged event.
            if ( ParameterFile.AddOption( slotNumber, classifier ) != null )
            {
                var option = GetOption( slotNumber );
                if ( option != null )
                {
                    // When adding a new option to the product parameter file, the device of the
                    // option parameter file will be given to the product parameter file.
                    // Ownership of the device gets given, when this happens.
                    // This requires dettaching value providers and then reattaching them again.
                    // Values of devices in the product shall not be copied.

                    // Detach PM first from the value provider, but save the value provider
                    // first. It will be needed later for attaching it again.
                    var valueProvider = _parameterManager.ValueProvider;
                    // The value provider is detached before the slot device is swapped and
                    // reopened afterwards; swapping the device while the provider stays attached
                    // would leave the provider bound to the old slot layout.
                    _parameterManager.DetachValueProvider();

                    // Detach parameter manager of the option parameter file from the value provider
                    var optionValueProvider = option.ParameterManager.ValueProvider;
                    // The option's own device is detached from its provider too, so the default
                    // below changes only the in-memory values and does not write to the option's
                    // store.
                    option.ParameterManager.Device.DetachValueProvider();

                    // Default the PM to make sure is as clean as possible
                    // DefaultOptions are NOT included, since we don't have option directory unless
                    // base device has been initialized, which happens when value provider is attached.
                    // Also, PM's region may not be word.
                    option.ParameterManager.Device.Default( Region ?? option.ParameterManager.Device.Region, DefaultScope.None );
                    
                    // Give ownership of the option device to the product parameter file
                    _parameterManager.Slot( slotNumber ).Device = option.ParameterManager.Device;

                    // Have to reattach both of the parameter managers to their value providers.
                    _parameterManager.OpenValueProvider( valueProvider );
                    // Both managers are reopened with the providers saved above, so each ends up
                    // on the same provider it had before the swap.
                    option.ParameterManager.Device.OpenValueProvider( optionValueProvider );

                    // Parameters are copied in only after the device is reattached, so they are
                    // read from the device in its final owned state.
                    if ( addAllParameters )
                    {
                        option.AddAllParametersFromPM();
                    }
                }

                // The delegate is copied to a local first, so a handler removed on another thread
                // between the null check and the call cannot cause a null dereference.
                EventHandler<OptionChangedEventArgs> handler = OptionChanged;
                if( handler != null )
                {
                    handler( this, new OptionChangedEventArgs( slotNumber, origClassifier, classifier ) );
                }
                return option;
            }

            return null;
        }

        /// <summary>
        /// Remove an option from the parameter file
        /// </summary>
        /// <param name="slotNumber">slot number</param>
        public new void RemoveOption( int slotNumber )
        {
            // The cached wrapper is disposed before the slot is removed, so later lookups on this
            // slot return null instead of a wrapper around removed slot data.
            _slotCache.Remove( slotNumber );

            // The classifier is read before removal because the slot no longer exists afterwards;
            // it stays null when the slot was already empty, and the event is raised in either
            // case.
            IClassifier origClassifier = null;
            if ( ParameterFile.Slot( slotNumber ) != null )
            {
                origClassifier = ParameterFile.Slot( slotNumber ).Classifier;
            }

            // Remove option from parameter file
            ParameterFile.RemoveOption( slotNumber );

            // Remove device from owning parameter manager
            if ( _parameterManagerConnected )
            {
                // The same detach, swap and reopen order as in AddOption is used; without a
                // connected manager only the file itself is changed.
                var valueProvider = _parameterManager.ValueProvider;
                _parameterManager.DetachValueProvider();
                _parameterManager.Slot( slotNumber ).Device = null;
                _parameterManager.OpenValueProvider( valueProvider );
            }

            EventHandler<OptionChangedEventArgs> handler = OptionChanged;
            if ( handler != null )
            {
                handler( this, new OptionChangedEventArgs( slotNumber, origClassifier, null ) );
            }
        }

        /// <summary>
        /// Fixup raw parameter values through a base parameter set
        /// </summary>
        /// <param name="slot">the parameter file slot</param>
        /// <param name="reference">reference parameter set for value fixup</param>
        /// <returns>true is successful, false otherwise</returns>
        public new bool FixupRawValues( int slot, IParameters reference )
        {
            return ParameterFile.FixupRawValues( slot, reference );
        }

        #region Slot Accessor methods

        /// <summary>
        /// Parameter file option changed event.  This will be raised every time an option is added or removed.
        /// </summary>
        public event EventHandler<OptionChangedEventArgs> OptionChanged;

        /// <summary>
        /// fine the slot with the given slot number
        /// </summary>
        /// <param name="slotNumber">slot number</param>
        /// <returns>slot of the given slot number</returns>
        public new IFileSlotData Slot( int slotNumber )
        {
            return GetOption( slotNumber );
        }

        /// <summary>
        /// all the slots
        /// </summary>
        public new IEnumerable<IFileSlotData> Slots
        {
            get
            {
                var list = new List<IFileSlotData>();
                foreach ( var option in ParameterFile.Slots )
                {
                    // GetOption goes through the cache, so repeated enumeration reuses the same
                    // wrapper objects for each slot.
                    list.Add( GetOption( option.SlotNumber ) );
                }
                return list;
            }
        }

        // caching of slot devices for speed improvement:
        private ParameterFileDevice GetOption( int slotNumber )
        {
            ParameterFileDevice device;
            // A cache hit returns the existing wrapper; entries are invalidated only by AddOption,
            // RemoveOption and the Create or AttachTo paths.
            if ( _slotCache.TryGetValue( slotNumber, out device ) )
            {
                return _slotCache[slotNumber];
            }

            if ( ParameterFile.Slot( slotNumber ) == null )
            {
                return null;
            }

            // The wrapper takes the file's owner at creation; changing Owner later does not update
            // wrappers that are already cached.
            device = new ParameterFileDevice( ParameterFile.Slot( slotNumber ) ) { Owner = ParameterFile.Owner };
            // The cache owns this wrapper and disposes it when the slot is removed or the cache is
            // cleared.
            _slotCache.Add( slotNumber, device );
            return device;

        }

        #endregion slot accessor methods


        #region help functions

        private void HookupParameterFileEvents()
        {
            ParameterFile.PropertyChanged += OnParameterFilePropertyChanged;
            HookupAddRemoveEvents();
        }

        private void UnhookParameterFileEvents()
        {
            ParameterFile.PropertyChanged -= OnParameterFilePropertyChanged;
            UnhookAddRemoveEvents();
        }

        private void OnParameterFilePropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            // Forwarding goes through the weak event manager with this object as sender, so
            // listeners see this wrapper rather than the inner file and are not kept alive by it.
            WeakEventManager.HandleEvent( "PropertyChanged", this, e );
        }

        public new event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                WeakEventManager.AddEventHandler( value, "PropertyChanged" );
            }
            remove
            {
                WeakEventManager.RemoveEventHandler( value, "PropertyChanged" );
            }
        }


        #endregion help functions

        #endregion Methods

        #region Nested Classes / Enums

        /// <summary>
        /// Removing or clearing entries disposes the wrappers, so a wrapper taken from Slot or
        /// Slots must not be used after its slot changes or the file is recreated.
        /// </summary>
        private sealed class SlotCache : Dictionary<int,ParameterFileDevice>
        {
            public new bool Remove( int key )
            {
                if ( ContainsKey( key ) )
                {
                    // The entry is disposed before it is removed, while it can still be reached
                    // through the key.
                    this[key].Dispose();

                    return base.Remove( key );
                }
                return false;
            }

            public new void Clear()
            {
                // All values are disposed before the dictionary is emptied; after base.Clear the
                // entries can no longer be reached.
                foreach ( var kvp in this )
                {
                    kvp.Value.Dispose();
                }
                base.Clear();
            }
        }

        #endregion // Nested Classes / Enums
    }
}
