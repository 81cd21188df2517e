/*
 * Marks a mechanical device as a motor brake; it adds no members of its own.
 */
namespace FenveZa.Mechanical.Brakes
{
    public interface IMotorBrake : IMechanicalDevice
    {
    }
}
