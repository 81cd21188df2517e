/*
 * Describes the autotune type with Value 1 and Identifier 101, available only when the device mode
 * reads 1 or 2. Its caption is looked up once, at construction, in the mnemonic list of the cached
 * AutoTune parameter by matching Value. If the parameter or the entry is absent, the caption is
 * empty.
 */
using System.Collections.Generic;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.SDK.Extensions.Controls.Autotune.Strings;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Types
{
    public class BasicAutotuneType : IAutotuneType
    {
        private readonly IConnectViewHost3 _connectViewHost;

        public BasicAutotuneType(IConnectViewHost3 connectViewHost)
        {
            _connectViewHost = connectViewHost;
            Caption = _connectViewHost.CachedParameters.Parameter("AutoTune")?.MnemonicCaptionList.FirstOrDefault(c => c.Value == Value)?.Name ?? "";
        }

        public bool IsApplicable()
        {
            // A null anywhere in the host, device or mode chain gives a null mode, which counts as
            // not applicable.
            var mode = _connectViewHost?.Device?.Mode?.Value;

            if (!mode.HasValue)
            {
                return false;
            }

            var validModes = new List<long> { 1, 2 };

            return validModes.Contains(mode.Value);
        }

        public string Caption { get; }

        public int Value => 1;

        public long Identifier => 101;

        public string Disclaimer => SR.BasicAutotuneType_Disclaimer;

        public bool IsValid()
        {
            return IsApplicable();
        }
    }
}
