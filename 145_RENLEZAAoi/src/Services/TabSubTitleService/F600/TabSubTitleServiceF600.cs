/*
 * Keeps a tab subtitle that, on the pumping-mode page only, shows the current motor control type
 * and pump control type on two lines. The text is computed when Initialize supplies the page
 * order. It is recomputed whenever the pump configuration reports a change to either control type.
 * Display names come from resource strings looked up by a key built from the enum member name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.ComponentModel.Composition;
using RENLEZA.Aoi.Configuration.F600;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Enums.F600;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.ViewModels;
using Ninject;

namespace RENLEZA.Aoi.Services.TabSubTitleService.F600
{
    public class TabSubTitleServiceF600 : BindableBase, ITabSubTitleService
    {
        private readonly IPumpConfiguration _pumpConfiguration;
        private readonly IDataRepository _dataRepository;

        private string _subTitle;
        /// <summary>
        /// Null until Initialize runs; while it is null or holds any page other than PumpingMode,
        /// SetTabSubTitle leaves SubTitle unchanged.
        /// </summary>
        private PageOrder? _pageOrder;
        public TabSubTitleServiceF600(IPumpConfiguration pumpConfiguration, IDataRepository dataRepository)
        {
            _pumpConfiguration = pumpConfiguration;
            _dataRepository = dataRepository;

            // Subscribed before Initialize runs, but updates from this event do nothing until the
            // page order is set to PumpingMode.
            _pumpConfiguration.PropertyChanged += PumpConfigurationOnPropertyChanged;
        }

        public void Initialize(PageOrder pageOrder)
        {
            _pageOrder = pageOrder;
            SetTabSubTitle();
        }

        public string SubTitle
        {
            get { return _subTitle; }
            private set { SetProperty(ref _subTitle, value); }
        }

        private void PumpConfigurationOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "CurrentPumpControlType":
                case "CurrentMotorControlType":
                    SetTabSubTitle();
                    break;
            }
        }

        /// <summary>
        /// Pump displays both motor control mode and pump control mode
        /// </summary>
        private void SetTabSubTitle()
        {
            if (_pageOrder != PageOrder.PumpingMode)
            {
                return;
            }

            // Motor control comes first and pump control second, joined by a newline; a
            // NoSelection value shows the shared no-value resource instead of a looked-up name.
            var displayValues = new List<string>
            {
                _pumpConfiguration.CurrentMotorControlType == MotorControlType.NoSelection
                    ? Properties.Resources.AoiTabSubTitleNoValue
                    : GetMotorControlModeName(_pumpConfiguration.CurrentMotorControlType),
                _pumpConfiguration.CurrentPumpControlType == PumpControlType.NoSelection
                    ? Properties.Resources.AoiTabSubTitleNoValue
                    : GetControlModeName(_pumpConfiguration.CurrentPumpControlType)
            };
            SubTitle = string.Join(Environment.NewLine, displayValues);
        }

        private string GetControlModeName(PumpControlType pumpControlType)
        {
            // The key is the prefix joined with the enum member's name, so a member named X gives
            // the key PumpControlTypeX; the motor lookup below follows the same pattern.
            return _dataRepository.GetResourceString("PumpControlType" + pumpControlType.ToString());
        }

        private string GetMotorControlModeName(MotorControlType type)
        {
            return _dataRepository.GetResourceString("MotorControlType" + type.ToString());
        }
    }
}
