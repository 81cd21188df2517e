/*
 * Exposes one gearbox ratio setting for binding, with labels built from the output name. Values
 * and the ratio type are read from and written straight to the supplied IGearboxDataUnitSetting.
 * The setters raise no change notification of their own.
 */
using System.Collections.Generic;
using System.Linq;
using RENLEZA.Aoi.DataModel;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.Settings;

namespace RENLEZA.Aoi.ViewModels.PlcCm
{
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
            // The value is passed through FormatNumber before it is written to the setting.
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
            // Returns the list's own item whose Item equals the stored selection, so the bound
            // combo finds a matching instance. Single throws if no item matches or if more than
            // one does.
            get => ItemsRatioTypes.Single(x => x.Item == _gearboxDataUnitSetting.RatioTypeSelected.Item);
            set => _gearboxDataUnitSetting.RatioTypeSelected = value;
        }

        /// <summary>
        /// OutputName fills the placeholder in the resource format string.
        /// </summary>
        public string GearboxRatioString => string.Format(Resources.GearboxDataControlRatioEnterText, OutputName);

        public string RatioOutputLabel => string.Format(Resources.GearboxDataControlRatioOutputLabel, OutputName);

        public void Reset()
        {
            // Resets go through the setters, so 1 also passes through FormatNumber.
            RatioInput = 1;
            RatioOutput = 1;
        }
    }
}
