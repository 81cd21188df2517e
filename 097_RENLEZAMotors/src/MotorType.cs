namespace RENLEZA.Motors
{
    /// <summary>
    /// No member of the repository shown reads this enum.
    /// </summary>
    public enum MotorType
    {
        Induction,
        Servo,
        SynchronousPermanentMagnet = Servo,
        // Names the AOI guided setup (145) uses.
        MotorInduction = Induction,
        MotorServo = Servo,
        // Names the PLC controlled motion guided setup (033) uses.
        Asynchronous = Induction,
        Permanent = Servo
    }
}
