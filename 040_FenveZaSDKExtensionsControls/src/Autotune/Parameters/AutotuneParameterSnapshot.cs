namespace FenveZa.SDK.Extensions.Controls.Autotune.Parameters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Configuration;
    using Connect.Extensions;
    using FenveZa.Parameters;
    using Runners;

    /// <summary>
    /// The view's cached parameters around an autotune run: re-read as the run starts, so their
    /// original values are the pre-tune ones, and updated from the drive when it finishes, so their
    /// values are the tuned ones. The end step saves either set.
    /// </summary>
    public class AutotuneParameterSnapshot
    {
        public AutotuneParameterSnapshot(IConnectViewHost3 connectViewHost, IConfiguration configuration, AutotuneRunner runner)
        {
            Parameters = connectViewHost.CachedParameters.OfType<ICachedParameter2>().ToList();
            runner.AutotuneStarting += RunnerOnAutotuneStarting;
            runner.AutotuneFinished += RunnerOnAutotuneFinished;
        }

        public IEnumerable<ICachedParameter2> Parameters { get; }

        private void RunnerOnAutotuneStarting(object sender, EventArgs e)
        {
            foreach (var parameter in Parameters)
            {
                parameter.Refresh();
            }
        }

        private void RunnerOnAutotuneFinished(object sender, EventArgs e)
        {
            foreach (var parameter in Parameters)
            {
                parameter.Update();
            }
        }
    }
}
