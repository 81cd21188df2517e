namespace RENLEZA.Aoi.Settings.UserUnit.F600
{
	/// <summary>
	/// This is intended to identify the 'field' index in the Models/ParameterModels/UserUnit.xml models.
	/// Also used for indexing into viewmodel (and model) collections in other projects.
	/// </summary>
	public enum UserUnitField
	{
		/// <summary>
		/// Order matters: members index the UserUnit.xml fields and related collections.
		/// </summary>
		CmdqPidUnitSelect,
		CmdqPidUnitDecimalPlaces
	}
}
