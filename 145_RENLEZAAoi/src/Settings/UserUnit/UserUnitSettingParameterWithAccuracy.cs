
/*
 * Exposes a user-unit choice backed by a device parameter instead of a stored setting. The
 * constructor builds the unit-select and decimal-places parameter models, takes the first of each,
 * and derives the unit list from the unit model's caption list. Reading or writing
 * UserUnitSelected goes through UnitModel.Value. Changes to that value are relayed as change
 * notifications for the selection and its symbol.
 */
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.ViewModels;

using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;

namespace RENLEZA.Aoi.Settings.UserUnit
{
    public sealed class UserUnitSettingParameterWithAccuracy : BindableBase, IUserUnitSetting, IUserUnitParameter, IUserUnitAccuracy
    {
        #region CTor
        public UserUnitSettingParameterWithAccuracy(IParameterModelFactory parameterModelFactory)
        {
            UnitModel = parameterModelFactory.Build(F600.UserUnitField.CmdqPidUnitSelect).FirstOrDefault();
            AccuracyModel = parameterModelFactory.Build(F600.UserUnitField.CmdqPidUnitDecimalPlaces).FirstOrDefault();

            if (UnitModel != null)
                UnitModel.PropertyChanged += UnitParameterOnPropertyChanged;

            // The projection is lazy, so each enumeration creates fresh pairs from the current
            // caption list. Without a unit model the list is empty.
            UserUnits = UnitModel?.MnemonicCaptionList.Select(x => new NullableKeyValuePair<long, string>(x.Value, x.Name))
                ?? Enumerable.Empty<NullableKeyValuePair<long, string>>();
        }
        #endregion //END CTor

        #region Implementation of IUserUnitSetting
        public IEnumerable<NullableKeyValuePair<long, string>> UserUnits { get; }

        public NullableKeyValuePair<long, string> UserUnitSelected
        {
            get
            {
                return UserUnits.SingleOrDefault(x => x.Key == UnitModel?.Value);
            }

            set
            {
                // Writes only when the key actually changes, and does nothing when no unit model
                // was built.
                if (UnitModel == null || UnitModel.Value == value.Key)
                    return;

                UnitModel.Value = value.Key;
            }
        }

        /// <summary>
        /// Key 0 or no selection yields an empty symbol; otherwise the caption name serves as the
        /// symbol.
        /// </summary>
        public string UserUnitSelectedSymbol => (UserUnitSelected?.Key ?? 0) != 0 ? UserUnitSelected.Value : "";

        #region Implementation of IUserUnitParameter
        public IParameterModel UnitModel {get; }
        #endregion
        #endregion

        #region Implementation of IUserUnitAccuracy
        public IParameterModel AccuracyModel { get; }
        #endregion //END Implementation of IUserUnitAccuracy


        #region Unit Parameter Stuff

        /// <summary>
        /// Handles PropertyChanged events from the unit parameter.
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event arguments</param>
        private void UnitParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Value changes matter, because both the selection and its symbol are derived
            // from UnitModel.Value.
            if (!Equals("Value", e.PropertyName))
                return;

            RaisePropertyChanged("UserUnitSelected");
            RaisePropertyChanged("UserUnitSelectedSymbol");
        }

        #endregion

    }
}
