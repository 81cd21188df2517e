using System;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Strings;

namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Results
{
    /// <summary>
    /// Encapsulates the result of a call to the CheckConfiguration function
    /// provided by StoConfigurationE.dll.
    /// </summary>
    public class CheckConfigurationResult
    {
        /// <summary>
        /// Specifies the result type base value for a user configuration error.
        /// </summary>
        private const int UserConfigErrBaseValue = (int)ResultType.UserConfigErr;

        /// <summary>
        /// Specifies the bitmask used to determine the number of faults.
        /// </summary>
        private const uint ErrorCountMask = 0xFF00;

        /// <summary>
        /// The result type.
        /// </summary>
        private readonly ResultType _resultType;

        /// <summary>
        /// Initialises a new instance of the <see cref="CheckConfigurationResult" /> class.
        /// </summary>
        /// <param name="resultCode">The result code returned from the call.</param>
        public CheckConfigurationResult(int resultCode)
        {
            ResultCode = resultCode;
            // Exact matches to a known code win before the bit test, so 0x80010000 itself is a
            // user configuration error with a count of zero.
            if (Enum.IsDefined(typeof(ResultType), resultCode))
                _resultType = (ResultType)resultCode;
            else if ((resultCode & UserConfigErrBaseValue) == UserConfigErrBaseValue)
            {
                _resultType = ResultType.UserConfigErr;
                var errors = resultCode & ErrorCountMask;
                // Bits 8 to 15 carry the error count, so 0x80010300 gives 3 errors; at most 255
                // can be reported.
                ErrorCount = (int)errors >> 8;
            }
            else
                _resultType = ResultType.UnknownError;
        }

        /// <summary>
        /// Gets the result code returned from the call.
        /// </summary>
        public int ResultCode { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this result is a success.
        /// </summary>
        public bool IsSuccess
        {
            get { return _resultType == ResultType.NoErrors; }
        }

        /// <summary>
        /// Gets the error count.
        /// </summary>
        public int ErrorCount { get; private set; }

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
                        // The format receives the result type name as its first argument and the
                        // count as its second.
                        return string.Format(SR.ConfigError_ErrorCountSummary, _resultType, ErrorCount);
                    case ResultType.NoErrors:
                        // This text is fixed rather than coming from the string resources, unlike
                        // the matching case in the differences result.
                        return "None";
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
        internal enum ResultType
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
            UserConfigErr = unchecked((int)0x80010000)
        }
    }
}
