using System;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.PropertyCollection;
using FenveZa.Services.Devices;

namespace FenveZa.Devices
{
    /// <summary>
    /// Top level class for all drives / inverters.
    /// </summary>
    public interface IDrive : IDeviceBase, IDevice, IPropertyCollection
    {
        /// <summary>
        /// Gets/sets the drive display sort index. User defined field.
        /// </summary>
        int SortIndex { get; set; }

        /// <summary>
        /// Gets a display friendly name of the drive and it's connection.
        /// </summary>
        string DisplayNameWithAddress { get; }

        /// <summary>
        /// Clones the drive, options and file system path.
        /// </summary>
        /// <returns></returns>
        IDrive Clone(bool shareValueProvider);

        /// <summary>
        /// Gets/sets the offline drive, providing that the device supports this. Available only once 
        /// fully initialised, see <code>IsInitialised</code>.
        /// </summary>
        IDrive OfflineDrive { get; set; }

        /// <summary>
        /// Gets the drive directory (for file based drives), otherwise empty string. 
        /// </summary>
        string DirectoryName {get;}

        /// <summary>
        /// Detaches the value providers, ready to move or delete. Dispose indicates whether the 
        /// value provider will also the be disposed.
        /// </summary>
        /// <param name="dispose">if set to <c>true</c> [dispose].</param>
        void DetachValueProviders(bool dispose);

        /// <summary>
        /// Closes the drive's value providers. Equivalent to calling close on the xml or file value provider.
        /// May be useful to fully release a drive ready to copy or move the drive file.
        /// </summary>
        void CloseValueProviders();

        /// <summary>
        /// Resets the modified by user all.
        /// </summary>
        void ResetModifiedByUserAll();

        /// <summary>
        /// By default the new settings are passed on to the drive's options too; pass false to
        /// change only the drive.
        /// </summary>
        void SetConnectionSettings(ConnectionSettings settings, bool propogateToOptions = true);

        /// <summary>
        /// Options are flags, so KeepName, DontChangeDirectory and KeepProperties can be combined.
        /// </summary>
        bool Default(IEnum region, DefaultScope scope, DefaultOptions options);

        /// <summary>
        /// Places an option in the given slot, chosen by classifier, and returns the option that
        /// results.
        /// </summary>
        IOption SetOption(int slotNumber, IClassifier optionClassifier);

        /// <summary>
        /// Same as the other overload, but the option is chosen by a numeric id.
        /// </summary>
        IOption SetOption(int slotNumber, int optionId);

        /// <summary>
        /// Raised with the slot number and the old and new option when a slot's contents change.
        /// </summary>
        event EventHandler<SlotChangedEventArgs> SlotChanged;
    }
}
