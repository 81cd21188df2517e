/*
 * Holds input values for data binding: each setter stores its value and raises PropertyChanged
 * named after the property. The setters for Menu and Parameter only accept values within a fixed
 * range. Any other value leaves the stored value as it was and raises no event.
 */
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace FenveZa.TorsaRex.USBMouseGatewayTool
{
    public class InputData : INotifyPropertyChanged
    {
        string input;
        private string level;
        private int menu;
        private int parameter;
        private int lowValue;
        /// <summary>
        /// With lowValue starting at 0, the starting range is 0 to 100.
        /// </summary>
        private int highValue = 100;
        private bool autoRangeEnabled = true;
        private bool menuParameterValid = true; // set to true by default to avoid flashing red rectangle when simulating the gateway input
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the name of the calling property, so each setter raises the
        /// event for itself without passing a string.
        /// </summary>
        void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string Input
        {
            get { return input; }
            set { input = value; NotifyPropertyChanged(); }
        }

        public string Level
        {
            get { return level; }
            set { level = value; NotifyPropertyChanged(); }
        }

        public int Menu
        {
            get { return menu; }
            set 
            {
                // A value outside 0–99 is dropped, so the old value stays and no change event
                // fires; for example, setting 120 leaves Menu unchanged.
                if (value >= 0 && value <= 99)
                {
                    menu = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public int Parameter
        {
            get { return parameter; }
            set
            {
                // The range 0–255 is what one byte can hold; for example, setting 256 or -1 leaves
                // Parameter unchanged and raises no event.
                if (value >= 0 && value <= 255)
                {
                    parameter = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public int LowValue
        {
            get { return lowValue; }
            set
            {
                if(value >= int.MinValue && value <= int.MaxValue)
                {
                    lowValue = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public int HighValue
        {
            get { return highValue; }
            set
            {
                if (value >= int.MinValue && value <= int.MaxValue)
                {
                    highValue = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public bool AutoRangeEnabled
        {
            get { return autoRangeEnabled; }
            set
            {
                autoRangeEnabled = value; NotifyPropertyChanged();
            }
        }

        public bool MenuParameterValid
        {
            get { return menuParameterValid; }
            set { menuParameterValid = value; NotifyPropertyChanged(); }
        }
    }
}
