using System.Windows.Input;
using FenveZa.ExtendedMotorDatabase.Models.Database;
using FenveZa.Mechanical;

namespace FenveZa.DeviceSelectionControls.ViewModels
{
    /// <summary>
    /// Wraps one motor database entry for display in a selection list; the entry is set only
    /// through the constructor.
    /// </summary>
    public abstract class EntityViewModel : BindableBase
    {
        protected EntityViewModel(IDatabaseEntry entity, ICommand addCommand = null, ICommand removeCommand = null)
        {
            Set(entity, nameof(Entity));
            AddCommand = addCommand;
            RemoveCommand = removeCommand;
        }

        /// <summary>
        /// A device of the device support provider's database, held as it is (derived view models read it by its own
        /// type) and shown through its <see cref="MechanicalDeviceEntry"/>.
        /// </summary>
        protected EntityViewModel(IMechanicalDevice device, ICommand addCommand = null, ICommand removeCommand = null)
            : this((IDatabaseEntry)null, addCommand, removeCommand)
        {
            Set<object>(device, nameof(Entity));
        }

        public IDatabaseEntry Entity => Get<object>() is IMechanicalDevice device ? MechanicalDeviceEntry.For(device) : Get<IDatabaseEntry>();

        public string Manufacturer => Entity?.Manufacturer;

        public virtual string Model => Entity?.Model;

        /// <summary>
        /// A missing part drops its separator: a null manufacturer with model "TA50" gives "TA50".
        /// </summary>
        public string ManufacturerAndModel => (Manufacturer + " " + Model).Trim();

        public string Uid => Entity?.UniqueIdentifier;

        public bool Compatible { get; set; }

        public ICommand AddCommand { get; }

        public ICommand RemoveCommand { get; }

        public bool HasBeenRemoved
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }
    }
}
