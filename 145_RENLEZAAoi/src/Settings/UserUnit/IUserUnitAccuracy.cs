namespace RENLEZA.Aoi.Settings.UserUnit
{
	using Models;

	/// <summary>
	/// Gives the parameter model that holds user unit accuracy.
	/// </summary>
	public interface IUserUnitAccuracy
	{
		/// <summary>
		/// Module specific user accuracy parameter
		/// </summary>
		IParameterModel AccuracyModel { get; }
	}
}
