/*
 * Looks up a parameter by mmppp value, by menu and parameter numbers, or by name, and exposes the
 * whole parameter list.
 */
namespace RENLEZA.Aoi.Views
{
	using FenveZa.Parameters;

	public interface IConnectViewParameters
	{
		IParameter Parameter(int mmppp);

		IParameter Parameter(int menuNumber, int parameterNumber);

		IParameter Parameter(string parameterName);

		ParameterList Parameters { get; }
	}
}
