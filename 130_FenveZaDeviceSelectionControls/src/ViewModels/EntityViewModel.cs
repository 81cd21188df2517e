using System.Windows.Input;
using FenveZa.ExtendedMotorDatabase.Models.Database;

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

        public IDatabaseEntry Entity => Get<IDatabaseEntry>();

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
