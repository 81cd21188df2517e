using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Scope;

namespace FenveZa.Setup.Controls.Scope
{
    /// <summary>
    /// A channel that combines two other channels of the definition by an operator.
    /// </summary>
    public class MathChannelViewModel : ChannelViewModel
    {
        private int _leftChannelIndex;
        private int _rightChannelIndex;

        public MathChannelViewModel(int index, IDevice device, IParameter parameter, int bit = -1, IParameter parameterRight = null, int bitR = -1, SeriesOperator seriesOperator = SeriesOperator.Add)
            : base(index, device, parameter, bit, parameterRight, bitR, seriesOperator)
        {
        }

        /// <summary>
        /// Gets or sets the 1-based position in ScopeDefinition.Channels of the left operand; 0 means none.
        /// </summary>
        public int LeftChannelIndex
        {
            get => _leftChannelIndex;
            set
            {
                if (value == _leftChannelIndex) return;
                _leftChannelIndex = value;
                OnPropertyChanged(nameof(LeftChannelIndex));
            }
        }

        /// <summary>
        /// Gets or sets the 1-based position in ScopeDefinition.Channels of the right operand; 0 means none.
        /// </summary>
        public int RightChannelIndex
        {
            get => _rightChannelIndex;
            set
            {
                if (value == _rightChannelIndex) return;
                _rightChannelIndex = value;
                OnPropertyChanged(nameof(RightChannelIndex));
            }
        }
    }
}
