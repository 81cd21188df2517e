/*
 * Serves encoder-related lookup data: encoder parameter maps and drive port maps parsed once from
 * JSON resources into static caches, plus a per-port table of enum values to parameter strings
 * built fresh on each call.
 */
using System;
using FenveZa.GuidedSetup.Shared.DataModel;
using FenveZa.GuidedSetup.Shared.Properties;
using System.Collections.Generic;
using System.Linq;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Helpers;
using FenveZa.GuidedSetup.Shared.Fields.Encoder;
using Newtonsoft.Json;

namespace FenveZa.GuidedSetup.Shared.Repositories
{
    public class SlotEncoderDataRepository : ISlotEncoderDataRepository
    {
        private static List<EncoderParametersMap> EncoderParametersMap;
        private static List<DrivePort> DrivePortsMap;

        public IEnumerable<EncoderParametersMap> GetEncoderParametersMap()
        {
            return EncoderParametersMap ?? (EncoderParametersMap = JsonConvert.DeserializeObject<List<EncoderParametersMap>>(Resources.EncoderParametersMap));
        }

        /// <summary>
        /// Port 1 takes the pairs straight from EnumHelper; for other ports each member of T is
        /// matched by name to an EncoderParameter, shifted by 100, and stringified. Duplicate
        /// numeric values in T make ToDictionary throw.
        /// </summary>
        public IDictionary<int, string> GetEncoderSetupParameterMap<T>(bool isPort1 = true) where T : Enum
        {
            if (isPort1)
            {
                return EnumHelper.GetEnumValueNamePairs<T>();
            }
            return Enum.GetValues(typeof(T)).Cast<T>()
                .ToDictionary(x => Convert.ToInt32(x), x =>
                {
                    // If the name has no EncoderParameter match, encoderField stays at its default
                    // value of zero, so the result is EncoderParameter 100.
                    Enum.TryParse(x.ToString(), out EncoderParameter encoderField);
                    // The sum is an EncoderParameter, so ToString gives a member name when one has
                    // that value, otherwise its digits.
                    return (encoderField + 100).ToString();
                });
        }

        public IEnumerable<DrivePort> GetDrivePortsMap()
        {
            return DrivePortsMap ?? (DrivePortsMap = new List<DrivePort>(JsonConvert.DeserializeObject<List<DrivePort>>(Resources.DrivePortsMap)));
        }
    }
}
