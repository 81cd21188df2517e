using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters.Values;
using FenveZa.PropertyCollection;
using FenveZa.Slots;
using System;
using System.ComponentModel;

namespace FenveZa.Parameters
{

    /// <summary>
    /// A parameter file, either standalone or tied to a device. Load, Save, SaveAs, SaveDevice and
    /// SaveDeviceAs return a ParameterFileStatus, but they can also throw, so callers must check
    /// the result and catch exceptions. Modification through IModifiableParameterSet is rejected
    /// while the file is tied to a device. An option added with AddOption must later be removed
    /// with RemoveOption if the views onto the file's parameters are to stay valid.
    /// UpdateFromDevice applies duplicated parameters in file order, so a later entry overrides an
    /// earlier one. The returned statuses are negative codes for failure and OK is 1, so test
    /// against OK rather than against zero.
    /// </summary>
    public interface IParameterFile : IFileSlotData, IFileValueProvider, IValueProvider, IDeviceConfiguration,IParameters, IModifiableParameterSet, IPropertyCollection, IFileSlotAccessor, INotifyPropertyChanged
    {

        /// <summary>
        /// Full path to the file that the parameter file represents.
        /// </summary>
        string FullPath { get; }

        /// <summary>
        /// Specifies the type of parameter file (full parameter file or macro).
        /// </summary>
        ParameterFileType FileType { get; set; }

        /// <summary>
        /// When true, the file cannot be saved.
        /// </summary>
        bool IsReadOnly { get; set; }

        /// <summary>
        /// When true, the file has been modified since being loaded from a file or saved.
        /// </summary>
        bool Modified { get; set; }

        /// <summary>
        /// When true, the parameters in the file are saved in numerical order.
        /// </summary>
        bool SaveParametersInNumericalOrder { get; set; }

        /// <summary>
        /// When true, the values in the file are saved in drive scaling,
        /// rather than in SI units.
        /// </summary>
        bool ValuesAreRaw { get; set; }

        /// <summary>
        /// Create a new parameter file without defining it against any drive.
        /// </summary>
        void Create();

        /// <summary>
        /// Create a new parameter belonging to the specified drive family
        /// </summary>
        /// <param name="filename"></param>
        void Create(string filename);

        /// <summary>
        /// Create a new parameter belonging to the specified drive family
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="classifier"></param>
        void Create(string filename, IClassifier classifier);

        /// <summary>
        /// Loads a parameter file with the specified filename.
        /// </summary>
        /// <param name="filename">Filename of the parameter file to load</param>
        /// <returns>The status of the load</returns>
        /// <exception cref="Exception">
        /// This function can throw a variety of exceptions; it is recommended
        /// to wrap all calls in exception handlers.
        /// </exception>
        ParameterFileStatus Load(string filename);

        /// <summary>
        /// Save the parameter file using filename that was used to load or previously saved as
        /// </summary>
        /// <exception cref="Exception">
        /// This function can throw a variety of exceptions; it is recommended
        /// to wrap all calls in exception handlers.
        /// </exception>
        ParameterFileStatus Save();

        /// <summary>
        /// Saves the parameter file with a new filename
        /// </summary>
        /// <param name="filename">Filename of the parameter file to save</param>
        /// <returns>The status of the save</returns>
        /// <remarks>
        /// Normally the filename should be the same as the one used originally
        /// for "Load" function, if this function is being used to load one
        /// parameter file and save out another one.
        /// </remarks>
        /// <exception cref="Exception">
        /// This function can throw a variety of exceptions; it is recommended to
        /// wrap all calls in exception handlers.
        /// </exception>
        ParameterFileStatus SaveAs(string filename);

        /// <summary>
        /// Saves the parameters from any drive or option device, regardless of whether the IParameterFile was created with a full
        /// device namespace such as that defined by DefineInterface.
        /// </summary>
        /// <param name="device">The device to save</param>
        /// <returns></returns>
        ParameterFileStatus SaveDevice(IDevice device);

        /// <summary>
        /// Saves the parameters from any drive or option device, regardless of whether the IParameterFile was created with a full
        /// device namespace such as that defined by DefineInterface.
        /// </summary>
        /// <param name="device">The device to save</param>
        /// <param name="filename">Filename of the parameter file to save</param>
        /// <returns></returns>
        ParameterFileStatus SaveDeviceAs(IDevice device, string filename);

        /// <summary>
        /// Adds a dummy option into the parameter file as if the parameters
        /// are to be saved with that option. The option must be removed if the views onto
        /// the file parameters are to remain valid.
        /// </summary>
        /// <param name="slotNumber">The slot number. This should not be the
        /// parameters-only slot number but the physical slot number. Non-
        /// standard analogue modules are slots 1 and 2. The -only is only
        /// for determining the menu numbers automatically.
        /// </param>
        /// <param name="classifier">The drive source of the parameters</param>
        /// <returns>The option added to the file, or null if unsuccessful</returns>
        IFileSlotData AddOption(int slotNumber, IClassifier classifier);

        /// <summary>
        /// Adds a dummy option into the parameter file as if the parameters are to be saved with that option. The option must be removed if the views onto
        /// the file parameters are to remain valid.
        /// </summary>
        /// <param name="option">The option drive instance to add</param>
        /// <param name="includeParameters">Whether or not to include the option parameters in the file</param>
        /// <param name="fallbackSlotNumber">
        /// An optional hint for the slot number to use. This will only be used
        /// if it is currently unoccupied. Otherwise this method will move
        /// backwards from slot 2 up to a maximum of slot 11.
        /// </param>
        /// <returns>The option added to the file, or null if unsuccessful</returns>
        /// <remarks>
        /// This method must create a new pseudo-drive object for subsequent
        /// parameters which are to be added to the file with this option. It
        /// compares the parameters of the drive and the option and copies all
        /// parameters which are relevant uniquely to the original drive to the
        /// pseudo-drive instance, whilst copying all those which are unique to
        /// the option to the "option" instance. Where parameters disagree
        /// because they are shared, the option's value will win.
        /// </remarks>
        IFileSlotData AddOption(IDevice option, bool includeParameters, int fallbackSlotNumber = -1);

        /// <summary>
        /// Removes a dummy option from the parameter file.
        /// </summary>
        /// <param name="slotNumber">Physical slot number where dummy option is held</param>
        void RemoveOption(int slotNumber);

        /// <summary>
        /// In the case that parameters are imported from an MCi200 or derivative, which apparently only supports raw
        /// values, this function will can be used to set the raw value of each parameter such that it matches the
        /// scaled value. Because the MCi200 parameters require dictionaries it is best not to fix them up when they are
        /// imported, because there will be so much unnecessary searching of these dictionaries. This function will not
        /// work if the PF contains parameters for SMB AIO or SYS AIO blocks.
        /// </summary>
        /// <returns>True if successful</returns>
        bool FixupRawValues(int slot, IParameters reference);


        /// <summary>
        /// Updates the drive with all the parameters and options contained in the parameter file. By default the parameter file
        /// will have all of its parameters uploaded in a way which respects the parameter-only slots so that options are uploaded
        /// to appropriate parameter-only slots, and stand-alone/"virtual option" sets as used in the original MCi200 format are
        /// checked against installed options first for slot numbers at which to install. Parameters which are duplicated in multiple
        /// files sets are uploaded in the order in which they appear in the file. A number of options may be specified in the <see cref="ParameterFileUpdateOptions"/>
        /// parameter.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="options"></param>
        void UpdateFromDevice(IDevice device, ParameterFileUpdateOptions options);

        /// <summary>
        /// Gets or sets the owner of the object
        /// </summary>
        object Owner { get; set; }

        /// <summary>
        /// Triggered when an option is changed in the file
        /// </summary>
        event EventHandler<OptionChangedEventArgs> OptionChanged;
    }
}
