// Stand-in for the TwinCAT.Ads result and state types (Beckhoff TwinCAT.Ads, not served).
namespace TwinCAT.Ads
{
    /// <summary>
    /// Only three of the TwinCAT.Ads error codes are defined here; their values match the
    /// library's.
    /// </summary>
    public enum AdsErrorCode
    {
        NoError = 0,
        TargetMachineNotFound = 7,
        ClientPortNotOpen = 0x748
    }

    /// <summary>
    /// StateInfo carries nothing here; in TwinCAT.Ads it holds the AdsState and DeviceState.
    /// </summary>
    public struct StateInfo
    {
    }

    public class ResultAds
    {
        public ResultAds(AdsErrorCode errorCode)
        {
            ErrorCode = errorCode;
        }

        public AdsErrorCode ErrorCode { get; }

        public bool Succeeded => ErrorCode == AdsErrorCode.NoError;

        public bool Failed => !Succeeded;
    }

    public class ResultWrite : ResultAds
    {
        public ResultWrite(AdsErrorCode errorCode)
            : base(errorCode)
        {
        }
    }

    public class ResultRead : ResultAds
    {
        public ResultRead(AdsErrorCode errorCode, int readBytes)
            : base(errorCode)
        {
            ReadBytes = readBytes;
        }

        public int ReadBytes { get; }
    }

    public class ResultReadWrite : ResultRead
    {
        public ResultReadWrite(AdsErrorCode errorCode, int readBytes)
            : base(errorCode, readBytes)
        {
        }
    }

    public class ResultValue<T> : ResultAds
    {
        public ResultValue(AdsErrorCode errorCode, T value)
            : base(errorCode)
        {
            Value = value;
        }

        public T Value { get; }
    }

    public class ResultAnyValue : ResultAds
    {
        public ResultAnyValue(AdsErrorCode errorCode, object value)
            : base(errorCode)
        {
            Value = value;
        }

        public object Value { get; }
    }
}
