namespace RENLEZA.Aoi.Settings.UserUnit
{
	using Models;

	/// <summary>
	/// Gives the parameter model that holds the user unit selection.
	/// </summary>
	public interface IUserUnitParameter
	{
		/// <summary>
		/// Module specific user unit parameter
		/// </summary>
		IParameterModel UnitModel { get; }
	}
}
