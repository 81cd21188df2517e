namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Motor
{
    using FenveZa.Setup.Tools;

    /// <summary>
    /// The motor and feedback tool of a workspace drive: it hosts the motor and feedback setup control on the drive
    /// and passes the tool's focus and close calls on to it.
    /// </summary>
    public partial class MotorTool
    {
        public MotorTool(IToolInfo info) : base(info)
        {
            InitializeComponent();
        }

        public override void OnControlFocus()
        {
            base.OnControlFocus();
            MotorAndFeedbackSetup.OnControlFocus();
        }

        public override void OnControlUnfocused()
        {
            base.OnControlUnfocused();
            MotorAndFeedbackSetup.OnControlUnfocused();
        }

        public override void OnControlClosed()
        {
            MotorAndFeedbackSetup.OnControlClosed();
            base.OnControlClosed();
        }
    }
}
