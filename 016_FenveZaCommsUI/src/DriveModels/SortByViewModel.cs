/*
 * Pairs a SortBy option with display text read from the string resources under the option's enum
 * name, using the name itself if the lookup throws. ToString returns that text, which is what list
 * controls display.
 */
using System;
using System.Resources;

namespace FenveZa.Comms.UI.DriveModels
{
    public class SortByViewModel
    {

        public string _text;

        public SortBy SortBy { get; private set; }

        public SortByViewModel(SortBy option)
        {
            try
            {
                _text = Strings.SR.ResourceManager.GetString(option.ToString());
            }
            catch (Exception)
            {
                _text = option.ToString();
            }
            SortBy = option;
        }

        public override string ToString()
        {
            return _text;
        }
    }
}
