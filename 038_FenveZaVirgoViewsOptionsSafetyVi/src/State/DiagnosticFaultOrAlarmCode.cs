/*
 * Holds one diagnostic code entry parsed from hexadecimal strings and tests raw codes against it,
 * either exactly or through a bit mask. For MSF alarms it splits the raw code into an instance id
 * and a derived code and builds a message through DiagnosticDataManager.
 */
using System;
using FenveZa.Virgo.Views.Options.SafetyViews.Utils;
using Newtonsoft.Json;

namespace FenveZa.Virgo.Views.Options.SafetyViews.State
{
    public class DiagnosticFaultOrAlarmCode
    {
        public DiagnosticFaultOrAlarmCode(string code, string function, string summary, string type, string mask)
        {
            Code = Convert.ToUInt32(code, 16);
            Function = function; 
            Summary = summary;
            Type = type;
            // An empty mask leaves Mask at 0, which Match treats as a request for exact
            // comparison.
            if (mask != "")
                Mask = Convert.ToUInt32(mask, 16);
        }
        [JsonConverter(typeof(HexStringJsonConverter))]
        public UInt32 Code { get; set; }
        public string Summary { get; set; }
        public string Function { get; set; }
        public string Type { get; set; }
        [JsonConverter(typeof(HexStringJsonConverter))]
        public UInt32 Mask { get; set; }


        public Boolean IsMsfAlarm => Type == "MSFAlarm";
        public Boolean Match(UInt32 code)
        {
            if (Mask == 0)
                return code == Code;
            else 
                return ((code & Mask) == Code);
        }

        public string GetMsfAlarmSummary(UInt32 code)
        {
            if (!IsMsfAlarm)
                return Summary;

            UInt32 instanceId = code >> 22;
            // Shift binds tighter than & and |, so for code 0x00C12300 the instance id is 3 and
            // msfCode is (0xC123 & 0x3FFF) | 0xC000 = 0xC123.
            UInt32 msfCode = code >> 8 & 0x3FFF | 0xc000;
            string instanceName = DiagnosticDataManager.GetMsfInstanceName(instanceId);
            // The instance id is divided by 10 in integer division before decoding, so ids 30 to
            // 39 all pass 3.
            string message = DiagnosticDataManager.DecodeFunctionDiagnosticCode((int)instanceId/10, msfCode, true);
            return instanceName + ": " + message;
        }


    }
}
