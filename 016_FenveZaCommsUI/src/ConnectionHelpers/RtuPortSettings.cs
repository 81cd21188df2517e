/*
 * Plain data for one serial port: number, baud rate text, name and description, with no behaviour
 * of its own.
 */
namespace FenveZa.Comms.UI.ConnectionHelpers
{
    public class RtuPortSettings
    {

        #region Public Properties

        public int PortNumber { get; set; }

        public string BaudRate { get; set; }

        public string PortName { get; set; }

        public string Description { get; set; }

        #endregion Public Properties

        #region Constructors

        public RtuPortSettings()
        {
        }
        #endregion Constructors
    }
}
