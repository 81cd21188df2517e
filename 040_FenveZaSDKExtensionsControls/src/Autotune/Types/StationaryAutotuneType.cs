/*
 * Describes the autotune type with Value and Identifier 1, applicable only when the device mode
 * reads 3. The caption is taken once at construction from the cached AutoTune parameter's mnemonic
 * entry for value 1. It is left empty if the parameter or the entry is missing. IsValid is just
 * the mode check.
 */
using System.Collections.Generic;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.SDK.Extensions.Controls.Autotune.Strings;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Types
{
    public class StationaryAutotuneType : IAutotuneType
    {
        private readonly IConnectViewHost3 _connectViewHost;

        public StationaryAutotuneType(IConnectViewHost3 connectViewHost)
        {
            _connectViewHost = connectViewHost;
            Caption = _connectViewHost.CachedParameters.Parameter("AutoTune")?.MnemonicCaptionList.FirstOrDefault(c => c.Value == Value)?.Name ?? "";
        }

        public bool IsApplicable()
        {
            // A missing host, device or mode makes the type inapplicable rather than throwing.
            var mode = _connectViewHost?.Device?.Mode?.Value;

            if (!mode.HasValue)
            {
                return false;
            }

            var validModes = new List<long> { 3 };

            return validModes.Contains(mode.Value);
        }

        public string Caption { get; }

        public int Value => 1;

        public long Identifier => Value;

        public string Disclaimer => SR.StationaryAutotuneType_Disclaimer;

        public bool IsValid()
        {
            return IsApplicable();
        }
    }
}
