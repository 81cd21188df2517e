/*
 * Passes one result at a time to a single waiting reader. SetCommand stores a command and response
 * under a lock, then signals a semaphore; GetCommand blocks on it, takes and clears the stored
 * values, and maps the command to a status, returning true only for MESSAGE. Release wakes the
 * reader with no result, so the wait ends as a timeout, and it does nothing while an unread
 * command is pending.
 */
using System.Threading;

namespace FenveZa.CommsServer
{
    internal sealed class PortServerCommand
    {
        public enum T_COMMAND
        {
            TIMEOUT = 0,
            FAILED_TO_TRANSMIT = 1,
            MESSAGE = 2,
            CORRUPT = 3,
        }

        private ECMPMessageResponseBase mMessage;

		private T_COMMAND mCommand;

		/// <summary>
		/// Starts at 0 with a maximum of 1, so a second signal before a wait throws
		/// SemaphoreFullException, which the empty catch blocks discard.
		/// </summary>
		private Semaphore mSemaphore = new Semaphore(0, 1);

        private readonly object _syncObject = new object();

		private bool _releasing = false;

		private bool _pending = false;

		public void Release()
		{
			lock (_syncObject)
			{
				// A command already signalled and not yet read will wake the waiter itself.
				if (_pending)
					return;
				try
				{
					_releasing = true;
					mSemaphore.Release();
				}
				catch
				{
				}
			}
			
		}

        public void SetCommand(T_COMMAND Command, ECMPMessageResponseBase Response)
        {
            lock (_syncObject)
            {
                mCommand = Command;
                mMessage = Response;
                _pending = true;
            }

            try
            {
                mSemaphore.Release();
            }
            catch
            {
            }
        }

        public bool GetCommand(out T_COMMAND Command, out ECMPMessageResponseBase Response, out T_RESPONSE_STATUS Status)
        {
            mSemaphore.WaitOne();

            lock (_syncObject)
            {
                Command = mCommand;
                Response = mMessage;
                mMessage = null;
                _pending = false;

				// A Release wake-up reports TIMEOUT, overriding whatever command was stored.
				if (_releasing)
				{
					Command = T_COMMAND.TIMEOUT;
					_releasing = false;
				}
            }

			if (Command == T_COMMAND.MESSAGE)
            {
                Status = T_RESPONSE_STATUS.OK;
                return true;
            }
            else if (Command == T_COMMAND.FAILED_TO_TRANSMIT)
            {
                Status = T_RESPONSE_STATUS.FAILED_TO_TRANSMIT;
                return false;
            }
            else if (Command == T_COMMAND.CORRUPT)
            {
                Status = T_RESPONSE_STATUS.FAILED_UNEXPECTED_RESPONSE;
                return false;
            }

            // Must be T_COMMAND.TIMEOUT
            Status = T_RESPONSE_STATUS.RESPONSE_TIMED_OUT;
            return false;
        }
    }
}
