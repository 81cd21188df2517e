/*
 * Row model for a grid of menu, parameter and value cells, which raises change notices so bound
 * cells refresh. The menu and parameter setters silently drop values outside their ranges, and a
 * nonzero entry in either clears its matching error flag.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace FenveZa.TorsaRex.EncoderCommsTool
{
    public class DataGridData : INotifyPropertyChanged
    {
        private int menu;
        private int parameter;
        private int parameterValue;
        private bool errorMenu;
        private bool errorParameter;

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "") => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public int Menu
        {
            get => menu;
            set
            {
                // Values outside 0–99 are ignored with no notice, so the old menu stays shown. A
                // value of 0 is stored but leaves ErrorMenu as it was.
                if (value >= 0 && value <= 99)
                {
                    menu = value;
                    NotifyPropertyChanged("Menu");
                    if (value > 0)
                    { ErrorMenu = false; }
                }
            }
        }

        public int Parameter
        {
            get => parameter;
            set
            {
                // Same pattern over 0–255: 300 is dropped, and 0 is kept without clearing
                // ErrorParameter.
                if (value >= 0 && value <= 255)
                {
                    parameter = value;
                    NotifyPropertyChanged("Parameter");
                    if (value > 0)
                    { ErrorParameter = false; }
                }
            }
        }

        public int ParameterValue
        {
            get => parameterValue;
            set
            {
                if (value >= int.MinValue && value <= int.MaxValue)
                {
                    parameterValue = value;
                    NotifyPropertyChanged("ParameterValue");
                }
            }
        }

        public bool ErrorMenu
        {
            get => errorMenu;
            // The error flags raise a notice on every set, even when the value does not change.
            set
            {
                errorMenu = value;
                NotifyPropertyChanged("ErrorMenu");
            }
        }

        public bool ErrorParameter
        {
            get => errorParameter;

            set
            {
                errorParameter = value;
                NotifyPropertyChanged("ErrorParameter");
            }
        }
    }
}
