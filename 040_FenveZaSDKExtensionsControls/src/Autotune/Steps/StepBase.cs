/*
 * Base for autotune steps: a bindable object with current and last flags, whose Initialize only
 * sets a once-only flag on its first call.
 */
using FenveZa.SDK.Extensions.Controls.GuidedSetup;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Steps
{
    public abstract class StepBase : BindableBase
    {
        private bool _initialised;

        public virtual void Initialize()
        {
            if (_initialised)
            {
                return;
            }

            _initialised = true;
        }

        public bool IsCurrent { get; set; }

        public bool IsLast { get; set; }
    }
}
