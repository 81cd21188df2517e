/*
 * Channel 1: number 1, its own color settings key, the ScopeTrace1Source trace-source parameter
 * that Initialise resolves, and an orange default line.
 */
using System.Windows.Media;

namespace FenveZa.Virgo.UI.Views.Scope.Channels.Items
{
    public class Channel1 : Channel
    {
        public override int ChannelNumber
        {
            get { return 1; }
        }

        internal override string ChartLineColorUserSettingsKey
        {
            get { return "Channel1ChartLineColor"; }
        }

        protected override string TraceSourceParameterName
        {
            get { return "ScopeTrace1Source"; }
        }

        protected override Color DefaultColor
        {
            get { return Colors.Orange; }
        }
    }
}
