/*
 * Turns an integer code from a configuration check into a result kind and readable text. The
 * constructor classifies the code once. ResultCode keeps the raw value, while IsSuccess,
 * ErrorDescription and ToString all read the stored kind.
 */
using FenveZa.Virgo.Views.Options.SafetyUtilities.Strings;
using System;

namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Results
{
    public class CheckConfigurationResult
    {
        #region Internal enums
        internal enum ResultType
        {
            NoErrors = 0,
            UnknownError = -1,
            DecryptingUnencryptedBlock = -2147483520,
            InvalidBlockSize = -2147483584,
            CrcMismatch = -2147483644,
            UserConfigErr = -2147418112
        }
        #endregion

        #region Member variables
        private readonly ResultType _resultType;
        private const int UserConfigErrBaseValue = -2147418112;

        private const uint ErrorCountMask = 0xFF00;
        #endregion

        #region Constructor
        public CheckConfigurationResult(int resultCode)
        {
            ResultCode = resultCode;

            if (Enum.IsDefined(typeof(ResultType), resultCode))
            {
                _resultType = (ResultType)resultCode;
            }
            else if ((resultCode & UserConfigErrBaseValue) == UserConfigErrBaseValue)
            {
                _resultType = ResultType.UserConfigErr;

                var errorCount = resultCode & (long)ErrorCountMask;
                // The cast binds before the shift, so for 0x80010300 the masked 0x0300 becomes 3;
                // the count ranges from 0 to 255.
                ErrorCount = (int)errorCount >> 8;
            }
            else
            {
                _resultType = ResultType.UnknownError;
            }
        }

        #endregion

        #region Properties
        public int ResultCode { get; private set; }

        public bool IsSuccess { get { return _resultType == ResultType.NoErrors; } }

        public int ErrorCount { get; private set; }
        public string ErrorDescription
        {
            get
            {
                switch (_resultType)
                {
                    case ResultType.NoErrors:
                        return "None";
                    case ResultType.UserConfigErr:
                        return string.Format(SR.ConfigError_ErrorCountSummary, _resultType, ErrorCount);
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
