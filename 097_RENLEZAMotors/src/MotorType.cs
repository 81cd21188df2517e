namespace RENLEZA.Motors
{
    /// <summary>
    /// No member of the repository shown reads this enum.
    /// </summary>
    public enum MotorType
    {
        Induction,
        Servo,
        SynchronousPermanentMagnet = Servo
    }
}
