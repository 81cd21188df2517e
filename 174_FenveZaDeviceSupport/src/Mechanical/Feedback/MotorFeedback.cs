/*
 * Base for motor feedback devices that keeps the drive device, its classifier and the position
 * interface passed to SetDevice; these stay null or 0 until it is called, and a null device gives
 * a null classifier.
 */
using FenveZa.Devices;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Feedback;

namespace FenveZa.DeviceSupport.Mechanical.Feedback
{
    public abstract class MotorFeedback : MechanicalDevice, IMotorFeedback
    {
        protected IDevice Device { get; private set; }

        protected IClassifier Classifier { get; private set; }

        protected int PositionInterface { get; private set; }

        protected MotorFeedback(MechanicalDeviceBuilder builder)
            : base(builder)
        {
        }

        public void SetDevice(IDevice device, int positionInterface)
        {
            Device = device;
            Classifier = device?.Classifier;
            PositionInterface = positionInterface;
        }
    }
}
