/*
 * Holds a fan speed that accepts 0 to 10; Run sets it, and any value outside that range becomes
 * 10.
 */
namespace FenveZa.TorsaRex.DriveProfilingTool
{
    public class FanControl
    {
        private int fanSpeed;
        public int FanSpeed
        {
            get => fanSpeed;
            set => fanSpeed = (value >= 0 && value <= 10) ? value : 10;
        }

        public void Run(int maximumFanSpeed)
        {
            FanSpeed = maximumFanSpeed;
        }
    }
}
