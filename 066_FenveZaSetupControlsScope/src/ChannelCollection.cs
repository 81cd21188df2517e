using System.Collections.ObjectModel;

namespace FenveZa.Setup.Controls.Scope
{
    /// <summary>
    /// The channels of one kind (analog, digital or math) of a scope definition.
    /// </summary>
    public class ChannelCollection : ObservableCollection<ChannelViewModel>
    {
        /// <summary>
        /// Gets the number of channels of this kind; loading pads the collection up to it.
        /// </summary>
        public int MaxChannels { get; }

        public ChannelCollection(int maxChannels)
        {
            MaxChannels = maxChannels;
        }
    }
}
