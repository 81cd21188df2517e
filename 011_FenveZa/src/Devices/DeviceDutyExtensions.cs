using FenveZa.Parameters;

namespace FenveZa.Devices
{
    /// <summary>
    /// The duty a drive is rated for.
    /// </summary>
    public static class DeviceDutyExtensions
    {
        /// <summary>
        /// True when the drive runs heavy duty: its motor's rated current (RatedCurrent) is no more than the
        /// drive's maximum heavy duty rating (MaxHeavyDutyRating), as the drive's current limit takes it. A
        /// drive without both parameters, or whose values cannot be read, counts as normal duty.
        /// </summary>
        public static bool IsHeavyDuty(this IDevice drive)
        {
            IParameter ratedCurrent = drive?.Parameter("RatedCurrent");
            IParameter maxHeavyDutyRating = drive?.Parameter("MaxHeavyDutyRating");
            return ratedCurrent != null && maxHeavyDutyRating != null
                && ratedCurrent.Value.StatusOk && maxHeavyDutyRating.Value.StatusOk
                && ratedCurrent.Value.AsDecimal <= maxHeavyDutyRating.Value.AsDecimal;
        }
    }
}
