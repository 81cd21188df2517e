/*
 * A flow step that carries a command and the caption shown for it, in addition to the title,
 * description, optional image and location flag that FlowItem handles.
 */
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace FenveZa.GuidedSetup.Shared.Models
{
    public sealed class CommandFlowItem: FlowItem
    {
        public CommandFlowItem(string title, string description, ICommand command, string caption,
        BitmapImage image = null, bool suppressLocation = false)
            : base(title, description, image, suppressLocation)
        {
            Command = command;
            CommandCaption = caption;
        }

        public ICommand Command { get; }
        public string CommandCaption { get; }
    }
}
