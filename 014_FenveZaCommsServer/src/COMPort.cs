namespace FenveZa.CommsServer
{
    /// <summary>
    /// Basic struct that represents comms port
    /// </summary>
    public struct COMPort
    {
        /// <summary>
        /// <c>Int32</c> of the communication port's number
        /// </summary>
        public int PortNumber;

        /// <summary>
        /// <c>BaudRate</c> of the communication port
        /// </summary>
        public BaudRate.T_BAUD_RATE? BaudRate;
    }
}
