/*
 * Puts a pause of a given number of milliseconds behind an injectable interface.
 */
namespace RENLEZA.Aoi.Services.SleepService
{
	public interface ISleepService
	{
		void Sleep(int millisecondsTimeout);
	}
}
