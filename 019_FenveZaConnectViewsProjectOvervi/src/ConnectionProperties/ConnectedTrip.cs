/*
 * Watches the drive's "Trip0" parameter and turns the latest trip code into a caption. The caption
 * comes from the parameter's mnemonic captions, which are gathered once in the constructor and
 * later matched by value.
 */
using System.Collections.Generic;
using System.Linq;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Devices;
using FenveZa.Services.Devices;

namespace FenveZa.Connect.Views.ProjectOverview.ConnectionProperties
{
    internal class ConnectedTrip : SimpleMonitoredProperty
    {
        private readonly IEnumerable<IEnum> _trip0MnemonicCaptionList;

        public ConnectedTrip(IDrive drive)
        {
            var trip0Parameter = drive.Parameter("Trip0");
            if (trip0Parameter != null)
            {
                MonitoredParameterNumber = new ParameterNumber(trip0Parameter);
                _trip0MnemonicCaptionList = GetMnemonicCaptions(trip0Parameter);
            }
        }

        public string LastTripCaption { get; private set; }

        public override void Update(PValue newValue)
        {
            base.Update(newValue);

            long tripCode = newValue.AsLong;
            // A code of 0 clears the caption. For a nonzero code, the matching entry's text is
            // used; with no match the code itself is shown, so 42 becomes "42".
            if (tripCode != 0)
            {
                IEnum tripMnemonicCaption =
                    _trip0MnemonicCaptionList.FirstOrDefault(mc => mc.Value == tripCode);

                LastTripCaption = tripMnemonicCaption != null ? tripMnemonicCaption.ToString() : tripCode.ToString();
            }
            else
            {
                LastTripCaption = null;
            }
        }
    }
}
