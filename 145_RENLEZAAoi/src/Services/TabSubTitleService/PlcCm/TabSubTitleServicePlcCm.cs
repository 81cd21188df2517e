/*
 * Keeps a bindable subtitle that describes the current hardware selection, but only on the page
 * set by Initialize. The constructor subscribes to the axis configuration's change notifications.
 * A change to the PLC, control or machine type rebuilds the text, so Initialize must run first:
 * until then, and for any other page, rebuilds return at once and SubTitle keeps its last value,
 * which starts as null. The text has three lines, one for each type. An unset type shows a
 * no-value resource text, and the control and machine names come from the data repository.
 */
namespace RENLEZA.Aoi.Services.TabSubTitleService.PlcCm
{
    using System.Collections.Generic;
    using RENLEZA.Aoi.Configuration.PlcCm;
    using RENLEZA.Aoi.Enums;
    using RENLEZA.Aoi.Repositories;

    public class TabSubTitleServicePlcCm : ViewModels.BindableBase, ITabSubTitleService
    {
        private readonly IAxisConfiguration _axisConfiguration;
        private readonly IDataRepository _dataRepository;
        /// <summary>
        /// Null until Initialize runs, so change events that arrive earlier fail the page check and
        /// leave the subtitle alone.
        /// </summary>
        private PageOrder? _pageOrder;
        private string _subTitle;

        public TabSubTitleServicePlcCm(IAxisConfiguration axisConfiguration, IDataRepository dataRepository)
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

        public string SubTitle
        {
            get => _subTitle;
            // Private, so SubTitle changes only through SetTabSubTitle, and every change goes
            // through SetProperty.
            private set
            {
                SetProperty(ref _subTitle, value);
            }
        }

        private void AxisConfiguration_OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only these three properties affect the text; any other property change is ignored.
            switch (e.PropertyName)
            {
                case nameof(IAxisConfiguration.CurrentPlcType):
                case nameof(IAxisConfiguration.CurrentControlType):
                case nameof(IAxisConfiguration.CurrentMachineType):
                    SetTabSubTitle();
                    break;
            }
        }

        private void SetTabSubTitle()
        {
            if (_pageOrder != PageOrder.HardwareSelection)
            {
                return;
            }

            // The line order is fixed as PLC type, control type, machine type. The PLC type counts
            // as unset when it equals 0 rather than a named member, and otherwise it is shown
            // through its ToString.
            var subTitle = new List<string>
            {
                _axisConfiguration.CurrentPlcType == 0 ? Properties.Resources.AoiTabSubTitleNoValue : $"{_axisConfiguration.CurrentPlcType}",
                _axisConfiguration.CurrentControlType == Enums.PlcCm.ControlType.NoSelection ? Properties.Resources.AoiTabSubTitleNoValue : GetControlTypeName(_axisConfiguration.CurrentControlType),
                _axisConfiguration.CurrentMachineType == Enums.PlcCm.MachineType.NoSelection ? Properties.Resources.AoiTabSubTitleNoValue : GetMachineTypeName(_axisConfiguration.CurrentMachineType)
            };

            // With every type unset, this gives the no-value text three times, on separate lines.
            SubTitle = string.Join(System.Environment.NewLine, subTitle);
        }

        private string GetMachineTypeName(Enums.PlcCm.MachineType machineType)
        {
            // The resource key is "MachineType" plus the member name, so a member named Foo looks
            // up "MachineTypeFoo".
            return _dataRepository.GetResourceString($"MachineType{machineType.ToString()}");
        }

        private string GetControlTypeName(Enums.PlcCm.ControlType controlType)
        {
            return _dataRepository.GetResourceString($"ControlType{controlType.ToString()}");
        }
    }
}
