/*
 * Holds a runtime status built from four raw bytes: a 16-bit runtime error id, a task error id
 * byte and a program status byte.
 */
using System;

namespace FenveZa.CommsServer
{
    public class RuntimeStatus
    {
        public ushort RuntimeErrorId { get; private set; }

        public byte TaskErrorId { get; private set; }

        public ProgramStatus ProgramStatus { get; private set; }

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public RuntimeStatus(ushort runtimeErrorId, byte taskErrorId, ProgramStatus status)
        {
            RuntimeErrorId = runtimeErrorId;
            TaskErrorId = taskErrorId;
            ProgramStatus = status;
        }

        #endregion

        /// <summary>
        /// Any length other than exactly 4 throws InvalidOperationException; a null array throws
        /// NullReferenceException when Length is read.
        /// </summary>
        public static RuntimeStatus Parse(byte[] rawData)
        {
            if (rawData.Length != 4)
            {
                throw new InvalidOperationException("Incorrect data passed into RuntimeStatus - Parse");
            }

            var runtimeErrorId = ByteManipulators.SwapByteOrder(BitConverter.ToUInt16(rawData, 0));
            var taskErrorId = rawData[2];
            // The cast does not check the byte against the ProgramStatus members, so any value
            // from 0 to 255 is kept.
            var status = (ProgramStatus)rawData[3];
            var rstat = new RuntimeStatus(runtimeErrorId, taskErrorId, status);
            return rstat;
        }
    }
}
