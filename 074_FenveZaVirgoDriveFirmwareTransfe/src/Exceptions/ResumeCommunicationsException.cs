namespace FenveZa.Virgo.Drive.FirmwareTransfer.Exceptions
{
    using System;

    using Strings;

    /// <summary>
    /// Thrown when communications with the drive cannot be re-established.
    /// </summary>
    public class ResumeCommunicationsException : Exception
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ResumeCommunicationsException"/> class. 
        /// </summary>
        public ResumeCommunicationsException() : base(SR.CommsNotReestablished)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResumeCommunicationsException"/> class. 
        /// </summary>
        /// <param name="message">The message that describes the exception.</param>
        public ResumeCommunicationsException(string message) : base(message) 
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResumeCommunicationsException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception. </param>
        public ResumeCommunicationsException(string message, Exception innerException) : base(message, innerException)
        {
        }

        #endregion
    }
}
