/*
 * Describes a rotating autotune type with Value and Identifier 2, applicable only when the device
 * mode reads 3. Its caption is read once, in the constructor, from the cached AutoTune parameter's
 * mnemonic entry for value 2, defaulting to empty. Callers set Direction. IsValid is true only
 * once Direction is above Unknown and the mode check passes.
 */
using System.Collections.Generic;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.SDK.Extensions.Controls.Autotune.Enums;
using FenveZa.SDK.Extensions.Controls.Autotune.Strings;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Types
{
    public class RotatingAutotuneType : IRotatingAutotuneType
    {
        private readonly IConnectViewHost3 _connectViewHost;

        public RotatingAutotuneType(IConnectViewHost3 connectViewHost)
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

            var validModes = new List<long> { 3 };

            return validModes.Contains(mode.Value);
        }

        public string Caption { get; }

        public int Value => 2;

        public long Identifier => Value;

        public string Disclaimer => SR.RotatingAutotuneType_Disclaimer;

        /// <summary>
        /// Both parts are required. An applicable mode alone is not enough while Direction is
        /// Unknown.
        /// </summary>
        public bool IsValid() { return Direction > Direction.Unknown && IsApplicable(); }

        public Direction Direction { get; set; }
    }
}
