using System;
using System.ComponentModel;
using System.Globalization;
using FenveZa.GuidedSetup.HVAC.Configuration;
using FenveZa.GuidedSetup.HVAC.Properties;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.Services.TabTitleService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;

namespace FenveZa.GuidedSetup.HVAC.Services.TabTitleService
{
    /// <summary>
    /// Tab title from the resource "AoiViewTab" + the page identifier (AoiViewTabPumpingMode, ...).
    /// The pumping mode tab also shows the chosen motor control type and pump control type.
    /// </summary>
    public class TabTitleService : BindableBase, ITabTitleService
    {
        private readonly IPumpConfiguration _pumpConfiguration;
        private IPageDescriptor _pageDescriptor;
        private string _subTitle = string.Empty;

        public TabTitleService(IPumpConfiguration pumpConfiguration)
        {
            _pumpConfiguration = pumpConfiguration;
            _pumpConfiguration.PropertyChanged += PumpConfigurationOnPropertyChanged;
        }

        public string Title => Resources.ResourceManager.GetString(
            string.Format(CultureInfo.InvariantCulture, "AoiViewTab{0}", _pageDescriptor?.Identifier), Resources.Culture);

        public string SubTitle
        {
            get => _subTitle;
            private set => SetProperty(ref _subTitle, value);
        }

        public void Initialize(IPageDescriptor pageDescriptor)
        {
            _pageDescriptor = pageDescriptor;
            SetTabSubTitle();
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
            // Only the pumping mode tab shows a subtitle: motor control type, then pump control
            // type; an unset type (no resource) gives an empty line.
            if (_pageDescriptor?.Identifier != "PumpingMode")
            {
                return;
            }

            SubTitle = string.Join(Environment.NewLine,
                Resources.ResourceManager.GetString("MotorControlType" + _pumpConfiguration.CurrentMotorControlType, Resources.Culture) ?? string.Empty,
                Resources.ResourceManager.GetString("PumpControlType" + _pumpConfiguration.CurrentPumpControlType, Resources.Culture) ?? string.Empty);
        }
    }
}
