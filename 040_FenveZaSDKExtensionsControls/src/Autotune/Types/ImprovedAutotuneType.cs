/*
 * Describes a rotating autotune type with Value 2 and Identifier 102, applicable when the device
 * mode reads 1 or 2. Unlike the non-rotating types, it carries a settable Direction. IsValid
 * requires both a Direction above Unknown and an applicable mode. The caption comes once from the
 * cached AutoTune parameter's mnemonic entry for value 2, or is empty.
 */
using System.Collections.Generic;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.SDK.Extensions.Controls.Autotune.Enums;
using FenveZa.SDK.Extensions.Controls.Autotune.Strings;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Types
{
    public class ImprovedAutotuneType : IRotatingAutotuneType
    {
        private readonly IConnectViewHost3 _connectViewHost;

        public ImprovedAutotuneType(IConnectViewHost3 connectViewHost)
        {
            _connectViewHost = connectViewHost;
            Caption = _connectViewHost.CachedParameters.Parameter("AutoTune")?.MnemonicCaptionList.FirstOrDefault(c => c.Value == Value)?.Name ?? "";
        }

        public bool IsApplicable()
        {
            var mode = _connectViewHost?.Device?.Mode?.Value;

            if (!mode.HasValue)
            {
                return false;
            }

            var validModes = new List<long> { 1, 2 };

            return validModes.Contains(mode.Value);
        }

        public string Caption { get; }

        public int Value
        {
            get { return 2; }
        }

        public long Identifier => 102;

        public string Disclaimer => SR.ImprovedAutotuneType_Disclaimer;
        /// <summary>
        /// Example: mode 2 with Direction still Unknown gives false. Setting a Direction whose
        /// value is greater than Unknown makes it true.
        /// </summary>
        public bool IsValid() { return Direction > Direction.Unknown && IsApplicable(); }

        public Direction Direction { get; set; }
    }
}
