namespace FenveZa.MotorSetup.MotorParametersModels.Functions
{
    using System;
    using System.Collections.Generic;
    using FenveZa.Parameters;

    /// <summary>
    /// Class that contains operations used by the observable properties for this model, which need more than direct assignment.
    /// </summary>
    public static class MotorParametersFunctions
    {
        #region Conversion constants

        /// <summary>
        /// Constant for converting Meters per second to millimeters per second.
        /// </summary>
        private static readonly decimal MetersToMillimeters = 1000;

        /// <summary>
        /// Constant for converting Millimeters per second to meters per second.
        /// </summary>
        private static readonly decimal MillimetersToMeters = 0.001M;

        #endregion

        #region Value converters

        /// <summary>
        /// Function to convert from the ropping of the car to the corresponding ropping parameter.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <param name="param">Parameter from which to convert.</param>
        /// <returns>Converted value.</returns>
        public static object RopingToParameter(object value, IParameter param)
        {
            // Only the exact text "1:1" maps to 1; every other input, including null or "3:1",
            // maps to 2.
            return Convert.ToString(value) == "1:1" ? 1 : 2;
        }

        /// <summary>
        /// Function to convert from the ropping parameter to the corresponding ropping of the car.
        /// </summary>
        /// <param name="param">Parameter from which to convert.</param>
        /// <returns>Converted value.</returns>
        public static object RopingFromParameter(IParameter param)
        {
            // Written back as "<value>:1", so 1 gives "1:1" and 2 gives "2:1".
            return string.Format("{0}:1", param.Value.AsInt);
        }

        /// <summary>
        /// Function to convert from the speed of the car to the corresponding car speed parameter.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <param name="param">Parameter from which to convert.</param>
        /// <returns>Converted value.</returns>
        public static object CarSpeedToParameter(object value, IParameter param)
        {
            // The parameter holds millimetres per second: 1.6 m/s becomes 1600.
            return MetersPerSecondToMillimetersPerSecond(value);
        }

        /// <summary>
        /// Function to convert from the car speed parameter to the corresponding car speed.
        /// </summary>
        /// <param name="param">Parameter from which to convert.</param>
        /// <returns>Converted value.</returns>
        public static object CarSpeedFromParameter(IParameter param)
        {
            // 1600 mm/s becomes 1.600 m/s; decimal arithmetic keeps the scale, so the result
            // carries three decimal places.
            return MillimetersPerSecondToMetersPerSecond(param.Value.AsDecimal);
        }

        /// <summary>
        /// Function to convert from the switching frequency to the corresponding maximum switching frequency 
        /// parameter.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <param name="param">Parameter from which to convert.</param>
        /// <returns>Converted value.</returns>
        public static object MaxSwitchingFrequencyToParameter(object value, IParameter param)
        {
            // The frequency is looked up against the parameter's own mnemonic list, so the result
            // is the value of a list entry rather than the frequency itself.
            return SwitchingFrequencyMnemonicFromInt(Convert.ToInt64(value), param.MnemonicCaptionList);
        }

        /// <summary>
        /// Function to convert from the maximum switching frequency parameter to the corresponding maximum
        /// switching frequency.
        /// </summary>
        /// <param name="param">Parameter from which to convert.</param>
        /// <returns>Converted value.</returns>
        public static object MaxSwitchingFrequencyFromParameter(IParameter param)
        {
            // The parameter value's text is read back as the frequency, with 2 used when it is not
            // numeric.
            return SwitchingFrequencyIntFromMnemonic(param.Value.ToString());
        }

        /// <summary>
        /// Function to convert from the motor's full scale current to the corresponding overcurrent trip level
        /// parameter.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <param name="param">Parameter from which to convert.</param>
        /// <returns>Converted value.</returns>
        public static object OverCurrentTripLevelToParameter(object value, IParameter param)
        {
            // The parameter type decides the encoding: mnemonic parameters store a stepped index
            // and others the current directly.
            return OverCurrentTripLevel(Convert.ToInt32(value), param.Type);
        }

        /// <summary>
        /// Function to convert from the overcurrent trip level parameter to the corresponding motor's full scale 
        /// current.
        /// </summary>
        /// <param name="param">Parameter from which to convert.</param>
        /// <returns>Converted value.</returns>
        public static object OverCurrentTripLevelFromParameter(IParameter param)
        {
            return OverCurrentTripLevelValueFromParameter(param.Value.AsInt, param.Type);
        }
        #endregion

        #region Private Functions

        /// <summary>
        /// Conversion from Meters per second to millimeters per second.
        /// </summary>
        /// <param name="metersPerSecond">Speed in meters per second.</param>
        /// <returns>Speed in millimeters per second.</returns>
        private static decimal MetersPerSecondToMillimetersPerSecond(object metersPerSecond)
        {
            // Convert.ToDecimal throws when the value cannot be converted to a number.
            return Convert.ToDecimal(metersPerSecond) * MetersToMillimeters;
        }

        /// <summary>
        /// Conversion from millimeters per second to meters per second.
        /// </summary>
        /// <param name="millimetersPerSecond">Speed in millimeters per second.</param>
        /// <returns>Speed in meters per second.</returns>
        private static decimal MillimetersPerSecondToMetersPerSecond(object millimetersPerSecond)
        {
            return Convert.ToDecimal(millimetersPerSecond) * MillimetersToMeters;
        }
        
        /// <summary>
        /// Function to convert from the switching frequency to the corresponding mnemonic.
        /// </summary>
        /// <param name="switchingFrequency">Selected switching frequency.</param>
        /// <param name="mnemonicList">List of mnemonics.</param>
        /// <returns>Converted value.</returns>
        private static long SwitchingFrequencyMnemonicFromInt(long switchingFrequency, IEnumerable<IEnum> mnemonicList)
        {
            // Stays 0 when the list is empty or the requested frequency is below every entry name.
            long value = 0;
            try
            {
                foreach (IEnum mnemonic in mnemonicList)
                {
                    // Mnemonic names are parsed as integers and compared against the requested
                    // frequency; a name that does not parse throws and ends the scan, keeping
                    // whatever value was found so far.
                    int mnemonicValue = Convert.ToInt32(mnemonic.Name);
                    // The last entry whose name is at or below the requested frequency wins, so
                    // with entries in ascending order the result is the highest listed frequency
                    // not above the request; for 9 with names 4, 8 and 12 the value of entry 8 is
                    // returned.
                    if (switchingFrequency >= mnemonicValue)
                    {
                        value = mnemonic.Value;
                    }
                }
            }
            catch (Exception)
            {
            }

            return value;
        }

        /// <summary>
        /// Function to convert from the switching frequency mnemonic to the corresponding int.
        /// </summary>
        /// <param name="mnemonicCaption">Mnemonic name.</param>
        /// <returns>Converted value.</returns>
        private static long SwitchingFrequencyIntFromMnemonic(string mnemonicCaption)
        {
            // Falls back to 2 when the caption does not parse as an integer.
            int value = 2;
            try
            {
                value = Convert.ToInt32(mnemonicCaption);
            }
            catch (Exception)
            {
            }

            return value;
        }

        /// <summary>
        /// Function to convert from the motor's full scale current to the corresponding overcurrent level.
        /// </summary>
        /// <param name="motorValue">Motor current value.</param>
        /// <param name="destinationParameterType">Overcurrent parameter type.</param>
        /// <returns>Integer value for the overcurrent parameter.</returns>
        private static long OverCurrentTripLevel(int motorValue, ParameterType destinationParameterType)
        {
            // For a mnemonic parameter the current is stepped in tens with an offset of one: 150
            // gives 14 and 100 gives 9. Integer division drops the remainder, so 155 also gives
            // 14, and values below 10 give -1.
            return destinationParameterType.Equals(ParameterType.Enum) ? (motorValue / 10) - 1 : motorValue;
        }

        /// <summary>
        /// Function to convert from overcurrent trip value in parameters to target motor current.
        /// </summary>
        /// <param name="value">Target parameter value.</param>
        /// <param name="paramType">Target parameter type.</param>
        /// <returns>Integer value for the target motor.</returns>
        private static int OverCurrentTripLevelValueFromParameter(int value, ParameterType paramType)
        {
            int returnValue;
            if (paramType.Equals(ParameterType.Enum))
            {
                // Reverses the mnemonic mapping: 14 gives 150. A current that was not a multiple
                // of ten does not come back unchanged, so 155 returns as 150.
                returnValue = (value + 1) * 10;
            }
            else
            {
                // Non-mnemonic parameters hold the current directly.
                returnValue = value;
            }

            return returnValue;
        }
        #endregion
    }
}
