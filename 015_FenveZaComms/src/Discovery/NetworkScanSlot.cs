using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using FenveZa.Comms.Helpers;
using FenveZa.Comms.UI.ViewModels;
using FenveZa.Common.Utils;

namespace FenveZa.Comms.Discovery
{
    /// <summary>
    /// One slot of a scanned drive; it holds no module itself and looks up whatever module
    /// currently sits in its slot ID.
    /// </summary>
    public class NetworkScanSlot : SelectableItemViewModel, INetworkScanSlot
    {
        private readonly NetworkScanDrive _drive;

        /// <summary>
        /// Slot ID of this option module
        /// </summary>
        public int SlotId { get; private set; }

        /// <summary>
        /// Denotes whether this is the internal drive or an option
        /// </summary>
        public SlotType SlotType { get; private set; }

        /// <summary>
        /// This option or module refers to the PC
        /// </summary>
        public bool HasPcConnection
        {
            get
            {
                // An empty slot never counts as the PC connection.
                return OptionModule != null && OptionModule.HasPcConnection;
            }
        }

        /// <summary>
        /// Icon to display in the UI
        /// </summary>
        public ImageSource Icon
        {
            get
            {
                if (OptionModule != null)
                    return OptionModule.Icon;

                // A new image is built on every read for an empty slot.
                return new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("Images/EmptySlot.ico"));
            }
        }
        /// <summary>
        /// The option module this slot represents, if any
        /// </summary>
        public INetworkScanOptionModule OptionModule => _drive.OptionModules.FirstOrDefault(o => o.SlotId == SlotId);

        /// <summary>
        /// This is selectable if there is an option card providing COMMS
        /// </summary>
        public override bool IsSelectable
        {
            get
            {
                return OptionModule != null && OptionModule.IsSelectable;
            }
        }

        /// <summary>
        /// Set if selected directly or indirectly via parent
        /// </summary>
        public override bool IsSelected
        {
            get
            {
                // An empty slot always reads as unselected, even after it is set to true.
                return OptionModule != null && OptionModule.IsSelected;
            }
            set
            {
                // Selection is stored on the module; setting it on an empty slot only raises the
                // change notice.
                if (OptionModule != null)
                    OptionModule.IsSelected = value;

                RaisePropertyChanged("IsSelected");
            }
        }

        private bool _ignore;

        /// <summary>
        /// Denotes whether the option has been scanned and should be ignored 
        /// because it is another card in the parameter structure
        /// </summary>
        public bool Ignore
        {
            get { return _ignore; }
            set
            {
                // Skips the notice when the value is unchanged, so bindings are not refreshed for
                // nothing.
                if (value == _ignore) return;
                _ignore = value;
                RaisePropertyChanged("Ignore");
            }
        }

        /// <summary>
        /// The drive must not be null, because OptionModule reads its modules straight away.
        /// </summary>
        public NetworkScanSlot(NetworkScanDrive drive, int id, SlotType type)
        {
            _drive = drive;
            SlotId = id;
            SlotType = type;

            // Pass on selectable changes
            if (OptionModule != null)
                OptionModule.PropertyChanged +=
                    (sender, args) =>
                    {
                        // Only IsSelectable is forwarded, and only for the module present when the
                        // slot is built; a module added later is not listened to.
                        if (args.PropertyName == "IsSelectable")
                            RaisePropertyChanged(args.PropertyName);
                    };
        }

        public override string ToString()
        {
            var name = "<Empty>";
            if (OptionModule != null)
                name = OptionModule.DeviceTypeName;

            return string.Format("Slot {0} : {1}", SlotId, name);
        }

    }
}
