namespace FenveZa.Devices
{
	/// <summary>
	/// The duty rating a drive runs at, which the drive properties panel (077) and the safety device verifier (038)
	/// choose the heavy- or normal-duty model ratings by.
	/// </summary>
	public static class DeviceDutyExtensions
	{
		/// <summary>
		/// True unless the motor's rated current is above the drive's maximum heavy-duty rating, the rule the Olympian
		/// refresh current limit (159) applies; a drive without those parameters counts as heavy duty (chosen).
		/// </summary>
		public static bool IsHeavyDuty(this IDevice device)
		{
			var ratedCurrent = device?.Parameter("RatedCurrent");
			var maxHeavyDuty = device?.Parameter("MaxHeavyDutyRating");
			if (ratedCurrent == null || maxHeavyDuty == null || !ratedCurrent.Value.StatusOk || !maxHeavyDuty.Value.StatusOk)
			{
				return true;
			}

			return ratedCurrent.Value.AsDecimal <= maxHeavyDuty.Value.AsDecimal;
		}
	}
}
