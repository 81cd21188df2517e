/*
 * Holds one machine type's unit settings: circumference, turn pitch, ratio input and output, and
 * the selected unit type and ratio type. Each change is mirrored into a device setting through the
 * settings provider. A derived class first fills the protected setting-name fields and then calls
 * the Restore methods. Those methods read stored values, or defaults, and assign them through the
 * public setters, which store the value again and raise their change event. An empty setting name
 * keeps a value in memory only, but RestoreUnitType and RestoreRatioType require their names to be
 * set.
 */
#region Using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

using FenveZa.Common.Utils.General;
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.DataModel;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Units;
using RENLEZA.Aoi.ExtensionMethods;

#endregion Using

namespace RENLEZA.Aoi.Settings.MachineTypes
{
    public abstract class MachineTypeUnitSettingBase
    {
        #region Fields

        private readonly ISettingsProvider _settingsProvider;
        private readonly IDataRepository _dataRepository;

        /// <summary>
        /// Null until RestoreUnitType or RestoreRatioType (or a derived class) assigns a selection.
        /// </summary>
        private EnumComboItemDataModel<UnitType> _unitTypeSelected;
        private EnumComboItemDataModel<RatioType> _ratioTypeSelected;

        /// <summary>
        /// Device setting keys that a derived class sets before calling the Restore methods. An
        /// empty key turns off storing for that value, and the matching numeric Restore method then
        /// uses its default directly.
        /// </summary>
        protected string CircumferenceSettingName = String.Empty;
        protected string RatioInputSettingName = String.Empty;
        protected string RatioOutputSettingName = String.Empty;
        protected string TurnPitchSettingName = String.Empty;
        protected string RatioTypeSelectedSettingName = String.Empty;
        protected string UnitTypeSelectedSettingName = String.Empty;

        private decimal _circumference;
        private double _ratioInput;
        private double _ratioOutput;
        private double _turnPitch;

        #endregion Fields

        #region Public Properties

        /// <summary>
        /// Empty until RestoreUnitType and RestoreRatioType replace these lists with the items the
        /// selections are chosen from.
        /// </summary>
        public IEnumerable<EnumComboItemDataModel<UnitType>> UnitTypeList { get; protected set; } = new List<EnumComboItemDataModel<UnitType>>();

        public IEnumerable<EnumComboItemDataModel<RatioType>> RatioTypeList { get; protected set; } = new List<EnumComboItemDataModel<RatioType>>();

        #endregion Public Properties

        #region Constructors

        protected MachineTypeUnitSettingBase(
            ISettingsProvider settingsProvider,
            IDataRepository dataRepository)
        {
            _settingsProvider = settingsProvider;
            _dataRepository = dataRepository;
        }

        #endregion Constructors

        #region Public Properties

        public decimal Circumference
        {
            get => _circumference;
            set
            {
                // Only a real change is stored and announced, so assigning the current value
                // writes nothing and raises no event. Decimal equality compares values, so 1.0m
                // and 1.00m count as equal.
                if (!Equals(_circumference, value))
                {
                    _circumference = value;

                    if (!string.IsNullOrEmpty(CircumferenceSettingName))
                    {
                        // Written in invariant form so that the invariant parse in
                        // RestoreCircumference reads it back regardless of the UI culture.
                        _settingsProvider.WriteDeviceSetting(CircumferenceSettingName, value.ToStringInvariant());
                    }

                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Circumference"));
                }
            }
        }


        public double TurnPitch
        {
            get => _turnPitch;
            set
            {
                // Double.Equals treats NaN as equal to NaN, so assigning NaN twice raises only one
                // event.
                if (!Equals(_turnPitch, value))
                {
                    _turnPitch = value;

                    if (!string.IsNullOrEmpty(TurnPitchSettingName))
                    {
                        _settingsProvider.WriteDeviceSetting(TurnPitchSettingName, value.ToStringInvariant());
                    }

                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TurnPitch"));
                }
            }
        }

        public double RatioInput
        {
            get => _ratioInput;
            set
            {
                if (!Equals(_ratioInput, value))
                {
                    _ratioInput = value;

                    if (!string.IsNullOrEmpty(RatioInputSettingName))
                    {
                        _settingsProvider.WriteDeviceSetting(RatioInputSettingName, value.ToStringInvariant());
                    }

                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("RatioInput"));
                }
            }
        }

        public double RatioOutput
        {
            get => _ratioOutput;
            set
            {
                if (!Equals(_ratioOutput, value))
                {
                    _ratioOutput = value;

                    if (!string.IsNullOrEmpty(RatioOutputSettingName))
                    {
                        _settingsProvider.WriteDeviceSetting(RatioOutputSettingName, value.ToStringInvariant());
                    }

                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("RatioOutput"));
                }
            }
        }

        public EnumComboItemDataModel<UnitType> UnitTypeSelected
        {
            get => _unitTypeSelected;
            set
            {
                // Selections compare with the Equals of the combo item model, so a different
                // instance that holds the same enum value counts as a change only if that model
                // says so.
                if (!Equals(_unitTypeSelected, value))
                {
                    _unitTypeSelected = value;

                    if (!string.IsNullOrEmpty(UnitTypeSelectedSettingName))
                    {
                        _settingsProvider.WriteDeviceSettingEnum(UnitTypeSelectedSettingName, value.Item);
                    }

                    // Selections raise their own events instead of PropertyChanged, so
                    // PropertyChanged listeners never see selection changes.
                    UnitTypeSelectedChanged?.Invoke(this, new PropertyChangedEventArgs("UnitTypeSelected"));
                }
            }
        }

        public EnumComboItemDataModel<RatioType> RatioTypeSelected
        {
            get => _ratioTypeSelected;
            set
            {
                if (!Equals(_ratioTypeSelected, value))
                {
                    _ratioTypeSelected = value;

                    if (!string.IsNullOrEmpty(RatioTypeSelectedSettingName))
                    {
                        _settingsProvider.WriteDeviceSettingEnum(RatioTypeSelectedSettingName, value.Item);
                    }

                    RatioTypeSelectedChanged?.Invoke(this, new PropertyChangedEventArgs("RatioTypeSelected"));
                }
            }
        }

        #endregion Public Properties

        #region Protected Methods

        /// <summary>
        /// Materialises the unit list once, reads the stored unit type (falling back to the given
        /// default), and selects the matching item, or the first item if none matches.
        /// SingleOrDefault throws if two items carry the same unit type.
        /// </summary>
        protected void RestoreUnitType(Func<IEnumerable<EnumComboItemDataModel<UnitType>>> unitTypeListFunc, UnitType defaultUnitType)
        {
            Requires.NotNullOrEmpty(UnitTypeSelectedSettingName, nameof(UnitTypeSelectedSettingName));

            UnitTypeList = unitTypeListFunc().ToList();

            var settingValue = _settingsProvider.ReadDeviceSettingEnum(UnitTypeSelectedSettingName, defaultUnitType);
            // For example, if the stored type is missing from the list, the first item is chosen,
            // and the setter then stores that item's type, replacing the old setting.
            UnitTypeSelected = UnitTypeList.SingleOrDefault(x => x.Item == settingValue) ?? UnitTypeList.FirstOrDefault();
        }

        /// <summary>
        /// Works like RestoreUnitType, but the list comes from the data repository and the default
        /// is RatioType.Speed.
        /// </summary>
        protected void RestoreRatioType()
        {
            Requires.NotNullOrEmpty(RatioTypeSelectedSettingName, nameof(RatioTypeSelectedSettingName));

            RatioTypeList = _dataRepository.RatioTypes.ToList();

            const RatioType defaultRatioType = RatioType.Speed;
            var settingValue = _settingsProvider.ReadDeviceSettingEnum(RatioTypeSelectedSettingName, defaultRatioType);
            RatioTypeSelected = RatioTypeList.SingleOrDefault(x => x.Item == settingValue) ?? RatioTypeList.FirstOrDefault();
        }

        /// <summary>
        /// Without a setting name, the default is used in memory only. Otherwise the stored text,
        /// or the default's text when nothing is stored, is parsed with NumberStyles.Any and the
        /// invariant culture. Text that is not a number throws.
        /// </summary>
        protected void RestoreTurnPitch(int defaultTurnPitch)
        {
            if (string.IsNullOrEmpty(TurnPitchSettingName))
            {
                TurnPitch = defaultTurnPitch;
                return;
            }

            var settingValue = _settingsProvider.ReadDeviceSetting(TurnPitchSettingName, defaultTurnPitch.ToString());
            // Assigning through the property stores the value if it differs. For example, with no
            // stored setting and a default of 5, TurnPitch goes from 0 to 5 and "5" is written.
            TurnPitch = double.Parse(settingValue, NumberStyles.Any, CultureInfo.InvariantCulture);
        }

        protected void RestoreInput(int defaultInput)
        {
            if (string.IsNullOrEmpty(RatioInputSettingName))
            {
                RatioInput = defaultInput;
                return;
            }

            var settingValue = _settingsProvider.ReadDeviceSetting(RatioInputSettingName, defaultInput.ToString());
            RatioInput = double.Parse(settingValue, NumberStyles.Any, CultureInfo.InvariantCulture);
        }

        protected void RestoreOutput(int defaultOutput)
        {
            if (string.IsNullOrEmpty(RatioOutputSettingName))
            {
                RatioOutput = defaultOutput;
                return;
            }

            var settingValue = _settingsProvider.ReadDeviceSetting(RatioOutputSettingName, defaultOutput.ToString());
            RatioOutput = double.Parse(settingValue, NumberStyles.Any, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Same steps as RestoreTurnPitch, but the value is parsed as a decimal, which keeps its
        /// decimal digits exactly.
        /// </summary>
        protected void RestoreCircumference(int defaultCircumference)
        {
            if (string.IsNullOrEmpty(CircumferenceSettingName))
            {
                Circumference = defaultCircumference;
                return;
            }

            var settingValue = _settingsProvider.ReadDeviceSetting(CircumferenceSettingName, defaultCircumference.ToString());
            Circumference = decimal.Parse(settingValue, NumberStyles.Any, CultureInfo.InvariantCulture);
        }

        #endregion Protected Methods

        #region Events

        /// <summary>
        /// Virtual, so a derived class may override how handlers are added and removed.
        /// </summary>
        public virtual event PropertyChangedEventHandler RatioTypeSelectedChanged;

        public virtual event PropertyChangedEventHandler UnitTypeSelectedChanged;

        /// <summary>
        /// Raised only by the four numeric setters; the base class lists no interface for it.
        /// </summary>
        public virtual event PropertyChangedEventHandler PropertyChanged;

        #endregion Events
    }
}
