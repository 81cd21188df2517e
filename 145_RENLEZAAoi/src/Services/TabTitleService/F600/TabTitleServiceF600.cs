/*
 * Supplies the header text for one wizard tab: a title read from the application resources by page
 * name and, for the pumping-mode page only, a two-line subtitle naming the current motor control
 * and pump control selections. The constructor subscribes to the pump configuration's change
 * notifications. Initialize fixes the page and builds the first subtitle. Later changes to either
 * selection rebuild the subtitle through the event handler, and each new subtitle is handed to
 * SetProperty from BindableBase.
 */
namespace RENLEZA.Aoi.Services.TabTitleService.F600
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;

    using RENLEZA.Aoi.Configuration.F600;
    using RENLEZA.Aoi.Enums;
    using RENLEZA.Aoi.Enums.F600;
    using RENLEZA.Aoi.Repositories;
    using RENLEZA.Aoi.ViewModels;

    /// <summary>
    /// Service class for Tab Title service
    /// </summary>
    public class TabTitleServiceF600 : BindableBase, ITabTitleService
    {
        private readonly IPumpConfiguration _pumpConfiguration;

        private readonly IDataRepository _dataRepository;

        private string _subTitle;

        /// <summary>
        /// Null until Initialize runs. While it is null, Title looks up the bare key "AoiViewTab",
        /// and a configuration change does not build a subtitle.
        /// </summary>
        private PageOrder? _pageOrder;

        public TabTitleServiceF600(IPumpConfiguration pumpConfiguration, IDataRepository dataRepository)
        {
            _pumpConfiguration = pumpConfiguration;
            _dataRepository = dataRepository;
            _pumpConfiguration.PropertyChanged += PumpConfigurationOnPropertyChanged;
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
                // The key is the prefix plus the page name, so PageOrder.PumpingMode reads the
                // resource "AoiViewTabPumpingMode".
                return Properties.Resources.ResourceManager.GetString(string.Format(CultureInfo.InvariantCulture, $"AoiViewTab{_pageOrder}"));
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

        private void PumpConfigurationOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPumpConfiguration.CurrentPumpControlType):
                case nameof(IPumpConfiguration.CurrentMotorControlType):
                    SetTabSubTitle();
                    break;
            }
        }

        private void SetTabSubTitle()
        {
            // For any other page nothing assigns the subtitle, so it stays null.
            if (_pageOrder != PageOrder.PumpingMode)
            {
                return;
            }

            // The motor line comes first and the pump line second. A NoSelection value shows the
            // shared placeholder resource instead of a repository lookup.
            var subTitles = new List<string>
                            {
                                _pumpConfiguration.CurrentMotorControlType == MotorControlType.NoSelection
                                    ? Properties.Resources.AoiTabSubTitleNoValue
                                    : GetMotorControlModeName(_pumpConfiguration.CurrentMotorControlType),
                                _pumpConfiguration.CurrentPumpControlType == PumpControlType.NoSelection
                                    ? Properties.Resources.AoiTabSubTitleNoValue
                                    : GetControlModeName(_pumpConfiguration.CurrentPumpControlType),
                            };
            // The lines are separated with the platform newline, so the subtitle always has two
            // lines on this page.
            SubTitle = string.Join(System.Environment.NewLine, subTitles);
        }

        private string GetControlModeName(PumpControlType pumpControlType)
        {
            // The key is the prefix plus the enum member name, so a member named X is read from
            // the data repository as "PumpControlTypeX".
            return _dataRepository.GetResourceString("PumpControlType" + pumpControlType.ToString());
        }

        private string GetMotorControlModeName(MotorControlType type)
        {
            // Same key pattern for the motor, with the "MotorControlType" prefix.
            return _dataRepository.GetResourceString("MotorControlType" + type.ToString());
        }
    }
}
