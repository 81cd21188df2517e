namespace FenveZa.Setup.Controls.MotorAndFeedback.Models
{
    /// <summary>
    /// Values of the open-loop control mode parameter that the setup writes: closed-loop vector (for stepper
    /// motors). Its number is given nowhere: 8, the control mode the motor setup (072) writes for closed-loop
    /// motors (chosen).
    /// </summary>
    public enum OpenLoopControlMode
    {
        CL_V = 8
    }
}
