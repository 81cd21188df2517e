using System;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Strings;

namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Results
{
    /// <summary>
    /// Encapsulates the result of a call to the GetDifferences functions
    /// provided by StoConfigurationE.dll.
    /// </summary>
    public class GetDifferencesResult
    {
        /// <summary>
        /// Specifies the result type base value for a user configuration error.
        /// </summary>
        private const int UserConfigErrBaseValue = (int)ResultType.UserConfigErr;

        /// <summary>
        /// Specifies the bitmask used to determine the number of faults.
        /// </summary>
        private const uint FaultCountMask = 0xFF00;

        /// <summary>
        /// Specifies the result type base value for a user configuration comparison error.
        /// </summary>
        private const int UserConfigCompareErrBaseValue = (int)ResultType.UserConfigCompareErr;

        /// <summary>
        /// Specifies the bitmask used to determine the fault code.
        /// </summary>
        private const uint FaultCodeMask = 0xFFFF00;

        /// <summary>
        /// The result type.
        /// </summary>
        private readonly ResultType _resultType;

        /// <summary>
        /// Initialises a new instance of the <see cref="GetDifferencesResult" /> class.
        /// </summary>
        /// <param name="resultCode">The result code returned from the call.</param>
        public GetDifferencesResult(int resultCode)
        {
            if (Enum.IsDefined(typeof(ResultType), resultCode))
                _resultType = (ResultType)resultCode;
            else if (resultCode > 0)
            {
                _resultType = ResultType.NoErrors;
                DifferenceCount = resultCode;
            }
            else if ((resultCode & UserConfigCompareErrBaseValue) == UserConfigCompareErrBaseValue)
            {
                _resultType = ResultType.UserConfigCompareErr;
                var faultCode = resultCode & FaultCodeMask;
                // Bits 8 to 23 carry the fault code, so 0x81012300 gives 0x0123.
                FaultCode = (int)faultCode >> 8;
            }
            else if ((resultCode & UserConfigErrBaseValue) == UserConfigErrBaseValue)
            {
                _resultType = ResultType.UserConfigErr;
                var faults = resultCode & FaultCountMask;
                // Bits 8 to 15 carry the fault count, so 0x80010500 gives 5 faults.
                FaultCount = (int)faults >> 8;
            }
            else
                _resultType = ResultType.UnknownError;
        }

        /// <summary>
        /// Gets a value indicating whether this result is a success.
        /// </summary>
        public bool IsSuccess
        {
            // A positive difference count still counts as success, so callers must check
            // DifferenceCount to learn whether the configurations differ.
            get { return _resultType == ResultType.NoErrors; }
        }

        /// <summary>
        /// Gets the difference count.
        /// </summary>
        public int DifferenceCount { get; private set; }

        /// <summary>
        /// Gets the fault count.
        /// </summary>
        public int FaultCount { get; private set; }

        /// <summary>
        /// Gets the fault code.
        /// </summary>
        public int FaultCode { get; private set; }

        /// <summary>
        /// Gets an error description to go along with the result.
        /// </summary>
        public string ErrorDescription
        {
            get
            {
                switch (_resultType)
                {
                    case ResultType.UserConfigErr:
                        return string.Format(SR.ConfigError_FaultCountSummary, _resultType, FaultCount);
                    case ResultType.UserConfigCompareErr:
                        return string.Format(SR.ConfigError_CompareError, _resultType, FaultCode);
                    case ResultType.NoErrors:
                        return SR.None;
                    default:
                        return _resultType.ToString();
                }
            }
        }

        /// <summary>
        /// Returns a string representation of this object for debugging purposes.
        /// </summary>
        /// <returns>A string representation of this object for debugging purposes.</returns>
        public override string ToString()
        {
            return _resultType.ToString();
        }

        /// <summary>
        /// Represents the type of result.
        /// </summary>
        private enum ResultType
        {
            /// <summary>
            /// Specifies that there were no errors.
            /// </summary>
            NoErrors = 0x00000000,

            /// <summary>
            /// Specifies an unknown error.
            /// </summary>
            UnknownError = -1,

            /// <summary>
            /// Specifies an attempt to decrypt an unencrypted block.
            /// </summary>
            DecryptingUnencryptedBlock = unchecked((int)0x80000080),

            /// <summary>
            /// Specifies that the block is too small or large to be correct.
            /// </summary>
            InvalidBlockSize = unchecked((int)0x80000040),

            /// <summary>
            /// Specifies that an encrypted block failed its integrity check.
            /// </summary>
            CrcMismatch = unchecked((int)0x80000004),

            /// <summary>
            /// Specifies that there are user configuration errors.
            /// </summary>
            UserConfigErr = unchecked((int)0x80010000),

            /// <summary>
            /// Specifies that there are user configuration comparison errors.
            /// </summary>
            UserConfigCompareErr = unchecked((int)0x81000000)
        }
    }
}
