/*
 * Presents an option module on a drive as a device. Its identity and version values are read from
 * menu 0 parameters, and it is reset by writing menu 0 parameters and then waiting for it to
 * answer.
 */
using FenveZa.CommsServer;

namespace FenveZa.Setup.Services.Communications.ECMP
{
    public class CommsOption : CommsDevice
    {
        public CommsDrive OnDrive
        {
            get; private set;
        }

        public int ModuleID { get => ParameterValue(0, 1); }
        public int SoftwareVersion { get => ParameterValue(0, 2); }
        public string SoftwareVersionAsString { get => VersionToString(SoftwareVersion); }
        public int HardwareVersion { get => ParameterValue(0, 3); }
        public int SerialNumberLS { get => ParameterValue(0, 4); }
        public int SerialNumberMS { get => ParameterValue(0, 5); }
        /// <summary>
        /// Joins the two halves as decimal text with no padding, so MS 12 and LS 345 give "12345".
        /// </summary>
        public string SerialNumberAsString { get => SerialNumberMS.ToString() + SerialNumberLS.ToString(); }
        //set either post Defaults! or post MCi save!
        public void ResetModule(bool Default, int DelaySeconds = 2)
		{
			if (Default)
				WriteParameter(0, 8, 1);

			WriteParameter(0, 7, 1);
			BlockingComms.WaitForSeconds(2);
			// The fixed two seconds already waited count toward DelaySeconds, so the default of 2
			// leaves zero extra wait here.
			this.WaitForDeviceToRespond(DelaySeconds - 2);
		}

        public CommsOption(CommsDrive drive, Protocol protocol, Connection.CommsAddress address, int slot)
            : base(protocol, address, slot)
        {
			this.OnDrive = drive;
        }
    }
}
