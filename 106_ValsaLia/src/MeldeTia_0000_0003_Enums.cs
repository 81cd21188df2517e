namespace ValsaLia
{
	// Generated from idl definitions.
	public enum __MIDL___MIDL_itf_MeldeTia_0000_0003_0001
	{
		/// <summary>
		/// Implicit numbering from 0: Success is 0, ErrorOverrange is 5.
		/// </summary>
		Success,
		ErrorTimeout,
		ErrorUnknown,
		ErrorReadOnly,
		ErrorWriteOnly,
		ErrorOverrange,
		/// <summary>
		/// Explicitly 10, so 6 through 9 are unused; casting a raw result there gives an unnamed
		/// value.
		/// </summary>
		ErrorGeneralFail = 10,
	}
	
	// Generated from idl definitions.
	public enum __MIDL___MIDL_itf_MeldeTia_0000_0003_0002
	{
		ParamInfoNone,
		ParamInfoNotifyOfUpdates,
		ParamInfoAddToDataLoop,
	}
}
