/*
 * Exposes one machine's gearbox ratio for binding by forwarding each property to the unit setting
 * it wraps, so edits take effect there at once. Numbers pass through FormatNumber on the way in.
 * The caption of the output side comes from the caller.
 */
using System.Collections.Generic;
using System.Linq;
using FenveZa.GuidedSetup.PlcControlledMotion.Settings;
using FenveZa.GuidedSetup.Shared.DataModel;
using FenveZa.GuidedSetup.Shared.Enums;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;

namespace FenveZa.GuidedSetup.PlcControlledMotion.ViewModels
{
    /// <summary>
    /// Gearbox ratio entry of a machine page; the values live in the machine's unit setting.
    /// </summary>
    public class GearboxDataControlViewModel : BindableBase
    {
        private readonly IGearboxDataUnitSetting _gearboxDataUnitSetting;

        public GearboxDataControlViewModel(IGearboxDataUnitSetting gearboxDataUnitSetting, string outputName)
        {
            _gearboxDataUnitSetting = gearboxDataUnitSetting;
            OutputName = outputName;
        }

        public string OutputName { get; }

        public double RatioInput
        {
            get => _gearboxDataUnitSetting.RatioInput;
            // Every write, including those from Reset, goes through FormatNumber before it reaches
            // the unit setting.
            set => _gearboxDataUnitSetting.RatioInput = value.FormatNumber();
        }

        public double RatioOutput
        {
            get => _gearboxDataUnitSetting.RatioOutput;
            set => _gearboxDataUnitSetting.RatioOutput = value.FormatNumber();
        }

        public IEnumerable<EnumComboItemDataModel<RatioType>> ItemsRatioTypes => _gearboxDataUnitSetting.RatioTypeList;

        public EnumComboItemDataModel<RatioType> RatioTypeSelected
        {
            // Returns the instance from its own item list whose Item equals the stored selection,
            // so a combo box bound to ItemsRatioTypes can match it. Single throws if no item
            // matches or more than one does.
            get => ItemsRatioTypes.Single(x => x.Item == _gearboxDataUnitSetting.RatioTypeSelected.Item);
            set => _gearboxDataUnitSetting.RatioTypeSelected = value;
        }

        /// <summary>
        /// Back to a 1:1 ratio.
        /// </summary>
        public void Reset()
        {
            RatioInput = 1;
            RatioOutput = 1;
        }
    }
}
