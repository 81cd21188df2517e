/*
 * A flow entry that also carries a command and the caption shown on its trigger; title,
 * description, image and the location flag pass unchanged to FlowItem.
 */
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace RENLEZA.Aoi.Models
{
    public sealed class CommandFlowItem : FlowItem
    {
        public CommandFlowItem(string title, string description, ICommand command, string caption, BitmapImage image = default, bool suppressLocation = false) : base(title, description, image, suppressLocation)
        {
            Command = command;
            CommandCaption = caption;
        }

        public ICommand Command { get; }

        public string CommandCaption { get; }
    }
}
