/*
 * Classifies an integer code from a configuration comparison. Known codes map directly, and a
 * positive code is a success carrying the number of differences. Two error bit patterns carry
 * either a fault count or a fault code. The constructor decides once, and IsSuccess,
 * ErrorDescription and ToString read the stored kind.
 */
using FenveZa.Virgo.Views.Options.SafetyUtilities.Strings;
using System;

namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Results
{
    public class GetDifferencesResult
    {
        #region Internal enums
        private enum ResultType
        {
            NoErrors = 0,
            UnknownError = -1,
            DecryptingUnencryptedBlock = -2147483520,
            InvalidBlockSize = -2147483584,
            CrcMismatch = -2147483644,
            UserConfigErr = -2147418112,
            UserConfigCompareErr = -2130706432
        }
        #endregion

        #region Member variables
        private readonly ResultType _resultType;
        private const int UserConfigErrBaseValue = -2147418112;
        private const int UserConfigCompareErrBaseValue = -2130706432;

        private const uint FaultCountMask = 0xFF00;
        private const uint FaultCodeMask =  0xFFFF00;
        #endregion

        #region Constructor
        public GetDifferencesResult(int resultCode)
        {
            if (Enum.IsDefined(typeof(ResultType), resultCode))
            {
                _resultType = (ResultType)resultCode;
            }
            else if (resultCode > 0) // A positive result is the number of differences found.
            {
                // Update to NoErrors
                _resultType = ResultType.NoErrors;
                // Zero is matched by the defined NoErrors value first, so DifferenceCount stays 0
                // when nothing differs.
                DifferenceCount = resultCode;
            }
            // Difference in error count
            else if ((resultCode & UserConfigErrBaseValue) == UserConfigErrBaseValue
                && (resultCode & UserConfigCompareErrBaseValue) != UserConfigCompareErrBaseValue)
            {
                _resultType = ResultType.UserConfigErr;

                var faultCount = resultCode & (long)FaultCountMask;
                FaultCount = (int)faultCount >> 8;
            }
            // Difference in Database
            else if ((resultCode & UserConfigCompareErrBaseValue) == UserConfigCompareErrBaseValue)
            {
                _resultType = ResultType.UserConfigCompareErr;

                var faultCode = resultCode & (long)FaultCodeMask;
                FaultCode = (int)faultCode >> 8;
            }
            else
            {
                // Any other negative code, such as 0x80000001, becomes UnknownError.
                _resultType = ResultType.UnknownError;
            }
        }
        #endregion

        #region Properties
        public bool IsSuccess { get { return _resultType == ResultType.NoErrors; } }

        public int DifferenceCount { get; private set; }
        public int FaultCount { get; private set; }
        public int FaultCode { get; private set; }
        public string ErrorDescription
        {
            get
            {
                switch (_resultType)
                {
                    case ResultType.NoErrors:
                        return SR.None;
                    case ResultType.UserConfigErr:
                        return string.Format(SR.ConfigError_FaultCountSummary, _resultType, FaultCount);
                    case ResultType.UserConfigCompareErr:
                        return string.Format(SR.ConfigError_CompareError, _resultType, FaultCode);
                    default:
                        return _resultType.ToString();
                }
            }
        }
        #endregion

        public override string ToString()
        {
            return _resultType.ToString();
        }
    }
}
