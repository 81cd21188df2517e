/*
 * Builds the tab header for one wizard page from the axis configuration. Any page gets a
 * resource-based title. The hardware-selection page also gets a three-line subtitle: PLC type,
 * then control type, then machine type. The constructor subscribes to configuration changes, and
 * Initialize records the page and computes the first subtitle. After that, a change to any of the
 * three selections rebuilds the subtitle and passes it to SetProperty.
 */
namespace RENLEZA.Aoi.Services.TabTitleService.PlcCm
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;

    using RENLEZA.Aoi.Configuration.PlcCm;
    using RENLEZA.Aoi.Enums;
    using RENLEZA.Aoi.Enums.PlcCm;
    using RENLEZA.Aoi.Repositories;
    using RENLEZA.Aoi.ViewModels;

    /// <summary>
    /// Service class for Tab Title service
    /// </summary>
    public class TabTitleServicePlcCm : BindableBase, ITabTitleService
    {
        private readonly IAxisConfiguration _axisConfiguration;

        private readonly IDataRepository _dataRepository;

        /// <summary>
        /// Null before Initialize. Title then reads the key "AoiViewTab" alone, and rebuilds
        /// triggered by the handler return early.
        /// </summary>
        private PageOrder? _pageOrder;

        private string _subTitle;

        public TabTitleServicePlcCm(IAxisConfiguration axisConfiguration, IDataRepository dataRepository)
        {
            _axisConfiguration = axisConfiguration;
            _dataRepository = dataRepository;
            axisConfiguration.PropertyChanged += AxisConfiguration_OnPropertyChanged;
        }

        public void Initialize(PageOrder pageOrder)
        {
            _pageOrder = pageOrder;
            SetTabSubTitle();
        }

        public string Title
        {
            get
            {
                // For example, PageOrder.HardwareSelection gives the key
                // "AoiViewTabHardwareSelection".
                return Properties.Resources.ResourceManager.GetString(
                    string.Format(CultureInfo.InvariantCulture, $"AoiViewTab{_pageOrder}"));
            }
        }

        public string SubTitle
        {
            get
            {
                return _subTitle;
            }

            private set
            {
                SetProperty(ref _subTitle, value);
            }
        }

        private void AxisConfiguration_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // These three names are the only ones that refresh the subtitle; other property
                // changes fall through the switch.
                case nameof(IAxisConfiguration.CurrentPlcType):
                case nameof(IAxisConfiguration.CurrentControlType):
                case nameof(IAxisConfiguration.CurrentMachineType):
                    SetTabSubTitle();
                    break;
            }
        }

        private void SetTabSubTitle()
        {
            // Every page except hardware selection keeps a null subtitle, since this is the only
            // place it is assigned.
            if (_pageOrder != PageOrder.HardwareSelection)
            {
                return;
            }

            // The PLC line shows the raw enum member name with no resource lookup, and its empty
            // value is PlcType.None. The other two lines use NoSelection and are translated
            // through the data repository.
            var subTitles = new List<string>
                            {
                                _axisConfiguration.CurrentPlcType == PlcType.None ?
                                    Properties.Resources.AoiTabSubTitleNoValue :
                                    _axisConfiguration.CurrentPlcType.ToString(),
                                _axisConfiguration.CurrentControlType == ControlType.NoSelection ?
                                    Properties.Resources.AoiTabSubTitleNoValue :
                                    GetControlTypeName(_axisConfiguration.CurrentControlType),
                                _axisConfiguration.CurrentMachineType == Enums.PlcCm.MachineType.NoSelection ?
                                    Properties.Resources.AoiTabSubTitleNoValue :
                                    GetMachineTypeName(_axisConfiguration.CurrentMachineType)
                            };

            SubTitle = string.Join(System.Environment.NewLine, subTitles);
        }

        private string GetMachineTypeName(Enums.PlcCm.MachineType machineType)
        {
            // The key is "MachineType" plus the member name. The control line uses the same
            // pattern with the "ControlType" prefix.
            return _dataRepository.GetResourceString("MachineType" + machineType.ToString());
        }

        private string GetControlTypeName(ControlType controlType)
        {
            return _dataRepository.GetResourceString("ControlType" + controlType.ToString());
        }
    }
}
