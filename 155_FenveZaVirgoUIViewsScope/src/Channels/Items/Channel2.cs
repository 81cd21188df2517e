/*
 * Channel 2: number 2, its own color settings key, the ScopeTrace2Source trace-source parameter
 * that Initialise resolves, and a blue default line.
 */
using System.Windows.Media;

namespace FenveZa.Virgo.UI.Views.Scope.Channels.Items
{
    public class Channel2 : Channel
    {
        public override int ChannelNumber
        {
            get { return 2; }
        }

        internal override string ChartLineColorUserSettingsKey
        {
            get { return "Channel2ChartLineColor"; }
        }

        protected override string TraceSourceParameterName
        {
            get { return "ScopeTrace2Source"; }
        }

        protected override Color DefaultColor
        {
            get { return Colors.Blue; }
        }
    }
}
