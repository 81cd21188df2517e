using System.Collections.Generic;
using System.Linq;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.Virgo.Drive.UniM.UI.ModeChange
{
    /// <summary>
    /// What the mode-change dialog shows and does: the device's modes and regions, its current ones chosen at the start.
    /// Applying sets the chosen mode and region on the device (which loads their defaults), and only when one differs.
    /// </summary>
    public class ModeChangeViewModel : ViewModelBase
    {
        private readonly IDevice _device;
        private IMode _selectedMode;
        private IRegion _selectedRegion;

        public ModeChangeViewModel(IDevice device)
        {
            _device = device;
            Modes = device.Modes?.ToList() ?? new List<IMode>();
            Regions = device.Regions?.ToList() ?? new List<IRegion>();
            _selectedMode = Modes.FirstOrDefault(m => m.Value == device.Mode?.Value);
            _selectedRegion = Regions.FirstOrDefault(r => r.Value == device.Region?.Value);
        }

        public IList<IMode> Modes { get; }

        public IList<IRegion> Regions { get; }

        /// <summary>
        /// The number of regions, which decides whether the region choice shows.
        /// </summary>
        public int RegionCount => Regions.Count;

        public IMode SelectedMode
        {
            get => _selectedMode;
            set
            {
                _selectedMode = value;
                RaisePropertyChanged(nameof(SelectedMode));
                RaisePropertyChanged(nameof(IsChanged));
            }
        }

        public IRegion SelectedRegion
        {
            get => _selectedRegion;
            set
            {
                _selectedRegion = value;
                RaisePropertyChanged(nameof(SelectedRegion));
                RaisePropertyChanged(nameof(IsChanged));
            }
        }

        /// <summary>
        /// True when a mode is chosen and it, or the chosen region, is not the device's own.
        /// </summary>
        public bool IsChanged => SelectedMode != null
                                 && (SelectedMode.Value != _device.Mode?.Value || (SelectedRegion != null && SelectedRegion.Value != _device.Region?.Value));

        /// <summary>
        /// Sets the chosen mode and region on the device; false when nothing changed or the device refused.
        /// </summary>
        public bool Apply()
        {
            return IsChanged && _device.SetMode(SelectedMode, (IEnum)SelectedRegion ?? _device.Region);
        }
    }
}
