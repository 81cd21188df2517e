/*
 * Network configuration for the no-network case, passing NetworkType.None to NetworkBase and
 * adding nothing else.
 */
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;

namespace FenveZa.Virgo.Views.Options.SafetyViews.NetworkConfigurations
{
    public class NetworkNone : NetworkBase
    {
        public NetworkNone()
            :base(NetworkType.None)
        {

        }
    }
}
