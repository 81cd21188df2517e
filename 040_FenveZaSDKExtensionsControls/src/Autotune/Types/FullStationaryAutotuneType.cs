/*
 * Describes the autotune type with Value and Identifier 5, applicable only when the device mode
 * reads 3. The caption is resolved once in the constructor from the cached AutoTune parameter's
 * mnemonic entry whose value is 5, falling back to an empty string. IsValid adds nothing beyond
 * the mode check.
 */
using System.Collections.Generic;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.SDK.Extensions.Controls.Autotune.Strings;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Types
{
    public class FullStationaryAutotuneType : IAutotuneType
    {
        private readonly IConnectViewHost3 _connectViewHost;

        public FullStationaryAutotuneType(IConnectViewHost3 connectViewHost)
        {
            _connectViewHost = connectViewHost;
            Caption = _connectViewHost.CachedParameters.Parameter("AutoTune")?.MnemonicCaptionList.FirstOrDefault(c => c.Value == Value)?.Name ?? "";
        }

        public bool IsApplicable()
        {
            // A null anywhere in the chain leaves mode without a value and makes the type
            // inapplicable.
            var mode = _connectViewHost?.Device?.Mode?.Value;

            if (!mode.HasValue)
            {
                return false;
            }

            var validModes = new List<long> { 3 };

            return validModes.Contains(mode.Value);
        }

        public string Caption { get; }

        public int Value => 5;

        public long Identifier => Value;

        public string Disclaimer => SR.FullStationaryAutotuneType_Disclaimer;

        public bool IsValid()
        {
            return IsApplicable();
        }
    }
}
