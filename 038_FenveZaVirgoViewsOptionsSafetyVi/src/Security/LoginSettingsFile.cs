namespace FenveZa.Virgo.Views.Options.SafetyViews.Security
{
    using System.Xml.Serialization;

    /// <summary>
    /// Settings about the Login used to login to the Safety module.
    /// </summary>
    [XmlRoot("loginsettings")]
    public class LoginSettingsFile
    {
        /// <summary>
        /// Parameterless constructor required by XmlSerializer for deserialization.
        /// </summary>
        public LoginSettingsFile() { }

        internal LoginSettingsFile(
            LoginSettings loginSettings)
        {
            // Without a LidWrapper every property stays at its default (zero block id, null arrays
            // and username), and that is what gets written.
            if (loginSettings?.LidWrapper != null)
            {
                this.BlockId = loginSettings.LidWrapper.BlockId;
                this.LoginId = loginSettings.LidWrapper.LoginId.Bytes;
                this.ModuleId = loginSettings.LidWrapper.ModuleId.Bytes;
                this.Username = loginSettings.Username;
            }
        }

        /// <summary>
        /// Login Block ID used to login to the Safety module.
        /// </summary>
        [XmlElement("blockid")]
        public uint BlockId { get; set; }

        /// <summary>
        /// Login ID used to login to the Safety module.
        /// </summary>
        [XmlElement("loginid", DataType = "hexBinary")]
        public byte[] LoginId { get; set; }

        /// <summary>
        /// Module ID used to login to the Safety module.
        /// </summary>
        [XmlElement("moduleid", DataType = "hexBinary")]
        public byte[] ModuleId { get; set; }

        /// <summary>
        /// Username used to login to the Safety module.
        /// </summary>
        [XmlElement("username")]
        public string Username { get; set; }
    }
}
