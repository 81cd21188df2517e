/*
 * Channel 4: number 4, its own color settings key, the ScopeTrace4Source trace-source parameter
 * that Initialise resolves, and a black default line.
 */
using System.Windows.Media;

namespace FenveZa.Virgo.UI.Views.Scope.Channels.Items
{
    public class Channel4 : Channel
    {
        public override int ChannelNumber
        {
            get { return 4; }
        }

        internal override string ChartLineColorUserSettingsKey
        {
            get { return "Channel4ChartLineColor"; }
        }

        protected override string TraceSourceParameterName
        {
            get { return "ScopeTrace4Source"; }
        }

        protected override Color DefaultColor
        {
            get { return Colors.Black; }
        }
    }
}
