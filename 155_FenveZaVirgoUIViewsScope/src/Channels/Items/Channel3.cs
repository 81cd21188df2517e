/*
 * Channel 3: number 3, its own color settings key, the ScopeTrace3Source trace-source parameter
 * that Initialise resolves, and an olive default line.
 */
using System.Windows.Media;

namespace FenveZa.Virgo.UI.Views.Scope.Channels.Items
{
    public class Channel3 : Channel
    {
        public override int ChannelNumber
        {
            get { return 3; }
        }

        internal override string ChartLineColorUserSettingsKey
        {
            get { return "Channel3ChartLineColor"; }
        }

        protected override string TraceSourceParameterName
        {
            get { return "ScopeTrace3Source"; }
        }

        protected override Color DefaultColor
        {
            get { return Colors.Olive; }
        }
    }
}
