/*
 * Gives each guided setup tab its title. On the hardware selection page only, it also gives a
 * subtitle naming the chosen PLC, control and machine types. Initialize stores the page descriptor
 * and computes the subtitle, and later changes of those three axis configuration properties
 * recompute it. Titles and subtitle lines are looked up by composed resource keys in the resource
 * culture.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using FenveZa.GuidedSetup.PlcControlledMotion.Configuration;
using FenveZa.GuidedSetup.PlcControlledMotion.Enums;
using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.Services.TabTitleService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Services.TabTitleService
{
    /// <summary>
    /// Tab title from the AoiViewTab resource of the page; the hardware selection tab also shows
    /// the PLC, control and machine type chosen, one a line.
    /// </summary>
    public sealed class TabTitleService : BindableBase, ITabTitleService
    {
        private readonly IAxisConfiguration _axisConfiguration;
        /// <summary>
        /// Null until Initialize runs. Until then Title looks up the bare AoiViewTab key and
        /// SubTitle stays null.
        /// </summary>
        private IPageDescriptor _pageDescriptor;
        private string _subTitle;

        public TabTitleService(IAxisConfiguration axisConfiguration)
        {
            _axisConfiguration = axisConfiguration;
            // Events that arrive before Initialize reach SetSubTitle, which returns because there
            // is no descriptor yet.
            _axisConfiguration.PropertyChanged += AxisConfigurationOnPropertyChanged;
        }

        /// <summary>
        /// The invariant culture keeps the key text independent of the UI culture. A page whose key
        /// has no resource gets a null title.
        /// </summary>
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
            SetSubTitle();
        }

        private void AxisConfigurationOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IAxisConfiguration.CurrentPlcType)
                || e.PropertyName == nameof(IAxisConfiguration.CurrentControlType)
                || e.PropertyName == nameof(IAxisConfiguration.CurrentMachineType))
            {
                SetSubTitle();
            }
        }

        private void SetSubTitle()
        {
            if (_pageDescriptor?.Identifier != "HardwareSelection")
            {
                return;
            }

            SubTitle = string.Join(Environment.NewLine,
                Name(_axisConfiguration.CurrentPlcType == PlcType.None, nameof(PlcType), _axisConfiguration.CurrentPlcType),
                Name(_axisConfiguration.CurrentControlType == ControlType.NoSelection, nameof(ControlType), _axisConfiguration.CurrentControlType),
                Name(_axisConfiguration.CurrentMachineType == MachineType.NoSelection, nameof(MachineType), _axisConfiguration.CurrentMachineType));
        }

        private static string Name(bool noValue, string typeName, Enum value)
            => Resources.ResourceManager.GetString(noValue ? "AoiTabSubTitleNoValue" : typeName + value, Resources.Culture);
    }
}
