namespace FenveZa.Virgo.ProjectActivity.Slots.Commands
{
    /// <summary>
    /// A command offered on an option slot of a project drive.
    /// </summary>
    public interface ISlotCommand
    {
    }
}
