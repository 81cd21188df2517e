/*
 * Holds a bank number and an address as both text and int for two-way binding. Typed text is
 * turned into clamped integers, and the normalized number is written back as the text. The int
 * setters format the number and go through the text setters, so every path clamps the same way.
 * The bank stays within 0–255, and the address stays within 0–127, or within 0–63 whenever the
 * bank is above zero.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace FenveZa.TorsaRex.EncoderCommsTool
{
    public class BiSSBankAndAddressData : INotifyPropertyChanged
    {
       

        private string _BiSSBankText, _BiSSAddressText;
        private int _BiSSBankValue, _BiSSAddressValue;

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "") => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public BiSSBankAndAddressData()
        {
            _BiSSBankText = "0";
            _BiSSAddressText = "0";
        }

        public int BiSSBankValue { get => _BiSSBankValue; set => BiSSBankText = value.ToString(); }
        public int BiSSAddressValue { get => _BiSSAddressValue; set => BiSSAddressText = value.ToString(); }

        public string BiSSBankText
        {

            get => _BiSSBankText;

            set
            {
                if (int.TryParse(value, out _BiSSBankValue))
                {
                    if (_BiSSBankValue < 0)
                    { _BiSSBankValue = 0; }
                    else if (_BiSSBankValue > 255)
                    { _BiSSBankValue = 255; }

                    // Once the bank is clamped, a nonzero bank pulls an address above 63 down to
                    // 63 through the address setter, which also announces the address text; e.g.
                    // address 100 followed by bank "3" leaves address 63.
                    if (BiSSBankValue > 0 && BiSSAddressValue > 63)
                    { BiSSAddressValue = 63; }
                }
                else
                {
                    _BiSSBankValue = 0;
                }
                // The text is rebuilt from the clamped number, so "-5" shows as "0", "300" as
                // "255" and "abc" as "0".
                _BiSSBankText = _BiSSBankValue.ToString();

                NotifyPropertyChanged("BiSSBankText");
            }
        }

        public string BiSSAddressText
        {
            get => _BiSSAddressText;

            set
            {
                if (int.TryParse(value, out _BiSSAddressValue))
                {
                    // The bank cap runs before the 0–127 clamp: with bank 2, "200" becomes 63,
                    // while with bank 0 it becomes 127.
                    if (BiSSBankValue > 0 && _BiSSAddressValue > 63)
                    { _BiSSAddressValue = 63; }

                    if (_BiSSAddressValue < 0)
                    { _BiSSAddressValue = 0; }
                    else if (_BiSSAddressValue > 127)
                    { _BiSSAddressValue = 127; }
                }
                else
                {
                    _BiSSAddressValue = 0;
                }
                _BiSSAddressText = _BiSSAddressValue.ToString();

                NotifyPropertyChanged("BiSSAddressText");
            }
        }
    }
}
