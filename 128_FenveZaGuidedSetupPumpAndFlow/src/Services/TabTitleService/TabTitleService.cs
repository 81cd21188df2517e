/*
 * Supplies a guided-setup tab's title and subtitle from the resources. The title is looked up on
 * each read from the page descriptor's identifier. The subtitle is set only for the "PumpingMode"
 * page. There it holds two lines: the motor control type, then the pump control type. Each line
 * shows the shared "no value" text when that type is NoSelection. The subtitle is rebuilt when
 * Initialize is called, and again whenever the pump configuration reports a change to either
 * control type. SetProperty then raises the change notification for SubTitle.
 */
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.Common.Utils;
using FenveZa.GuidedSetup.PumpAndFlow.Properties;
using FenveZa.GuidedSetup.Shared.Services.TabTitleService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
namespace FenveZa.GuidedSetup.PumpAndFlow.Services.TabTitleService
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;

    using FenveZa.GuidedSetup.PumpAndFlow.Configuration;

    using FenveZa.GuidedSetup.PumpAndFlow.Enums;
    using FenveZa.GuidedSetup.Shared.Repositories;

    /// <summary>
    /// Service class for Tab Title service
    /// </summary>
    public class TabTitleService : BindableBase, ITabTitleService
    {
        private readonly IPumpConfiguration _pumpConfiguration;

        private string _subTitle;

        private IPageDescriptor _pageDescriptor;

        public TabTitleService(IPumpConfiguration pumpConfiguration)
        {
            _pumpConfiguration = pumpConfiguration;
            // A change reported before Initialize has no effect, because SetTabSubTitle returns
            // early while no page descriptor is set.
            _pumpConfiguration.PropertyChanged += PumpConfigurationOnPropertyChanged;
        }

        public void Initialize(IPageDescriptor pageDescriptor)
        {
            _pageDescriptor = pageDescriptor;
            SetTabSubTitle();
        }

        public string Title
        {
            get
            {
                // The key is "AoiViewTab" followed by the identifier, so "PumpingMode" gives
                // "AoiViewTabPumpingMode". A null descriptor gives just "AoiViewTab".
                // ResourceManager returns null when no resource has that key.
                return Properties.Resources.ResourceManager.GetString(string.Format(CultureInfo.InvariantCulture, $"AoiViewTab{_pageDescriptor?.Identifier}"));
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
            // Every other page leaves SubTitle at its last value, which is null unless it was set
            // earlier.
            if (_pageDescriptor?.Identifier != "PumpingMode")
            {
                return;
            }

            var subTitles = new List<string>
                            {
                                _pumpConfiguration.CurrentMotorControlType == MotorControlType.NoSelection
                                    ? Shared.Properties.Resources.AoiTabSubTitleNoValue
                                    : GetMotorControlModeName(_pumpConfiguration.CurrentMotorControlType),
                                _pumpConfiguration.CurrentPumpControlType == PumpControlType.NoSelection
                                    ? Shared.Properties.Resources.AoiTabSubTitleNoValue
                                    : GetControlModeName(_pumpConfiguration.CurrentPumpControlType),
                            };
            // The motor line always comes before the pump line.
            SubTitle = string.Join(System.Environment.NewLine, subTitles);
        }

        private string GetControlModeName(PumpControlType pumpControlType)
        {
            // The key is built from the enum member's name, so each member needs a resource named
            // "PumpControlType" plus that name, or the line comes back null.
            return Properties.Resources.ResourceManager.GetString("PumpControlType" + pumpControlType.ToString());
        }

        private string GetMotorControlModeName(MotorControlType type)
        {
            return Properties.Resources.ResourceManager.GetString("MotorControlType" + type.ToString());
        }
    }
}
