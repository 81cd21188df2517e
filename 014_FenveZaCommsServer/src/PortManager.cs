using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Keeps one shared Port per distinct Protocol, using Protocol.Equals, and counts how many
    /// users hold it. All access to the list is locked on mPorts.
    /// </summary>
    internal class PortManager
    {
        /// <summary>
        /// UI thread.  This is used to be the thread that creates the message window that receive data on Windows Platforms
        /// </summary>
        private static Thread _uiThread;

        #region FormCommsHandler

        private static FormCommsHandler _commsForm;

        /// <summary>
        /// Create the windows forms object are run it in its own thread. This is done to let
        /// us listen for windows messages on the comms ports without making it impossible to
        /// run these NonBlocking comms methods on a Winforms GUI thread.
        /// </summary>
        public static void Initialise()
        {
            // An already set handler means initialisation has happened, so repeat calls return at
            // once.
            if (MessageQueue.FormHandler != null)
            {
                // Already initialised - no need to do it again.
                return;
            }
            var manualEvent = new ManualResetEvent(false);
            _uiThread = new Thread(() =>
            {
                _commsForm = new FormCommsHandler();
                _commsForm.ShowInTaskbar = false;
                _commsForm.WindowState = FormWindowState.Minimized;
                _commsForm.HandleCreated +=
                    delegate
                {
                    // Signals as soon as the handle exists, so the waiting thread can go on before
                    // Application.Run shows the form.
                    manualEvent.Set();
                };
                // Runs the message loop on this dedicated thread, so messages are pumped even if
                // the caller's thread is blocked.
                Application.Run(_commsForm);
            });
            _uiThread.Name = "Background Comms Message Pump Thread";
            _uiThread.SetApartmentState(ApartmentState.MTA);
            // A background thread, so it does not keep the process alive on exit.
            _uiThread.IsBackground = true;
            _uiThread.Start();
            // Blocks until the handle exists, so engines never register against a handle of 0.
            manualEvent.WaitOne();

            MessageQueue.FormHandler = _commsForm; // only assigned once, never changed, so no locking needed
        }
        #endregion FormCommsHandler

        #region Core Functionality
        /// <summary>
        /// A class to hold the reference count of active users on each port.
        /// When the count reaches zero the port can be shut down and freed.
        /// </summary>
        public class Port : IDisposable
        {
        	private DataLoop mLoop;

            /// <summary>
            /// Number of users
            /// </summary>
            public int ReferenceCount { get; set; }

            /// <summary>
            /// Message queue for sending and receiving information on the port
            /// </summary>
            public MessageQueue Queue { get; set; }

            /// <summary>
            /// The type of port in use
            /// </summary>
            public Protocol PortProtocol { get; set; }
            
            /// <summary>
            /// Users of the loop on this port.
            /// </summary>
            public int LoopReferenceCount {get; set;}
            
            /// <summary>
            /// Get and set the port's loop.
            /// </summary>
            public DataLoop TheLoop
            {
            	get { return mLoop; }
            	set { mLoop = value; }
            }

            /// <summary>
            /// Constructor to set the port reference count to zero
            /// </summary>
            public Port()
            {
                // The count only becomes nonzero once ForProtocol registers the port.
                ReferenceCount = 0;
            	LoopReferenceCount = 0;
            	mLoop = null;
                Queue = new MessageQueue();
                // A placeholder protocol. ForProtocol replaces it with a clone of the requested
                // protocol.
                PortProtocol = new Protocol();
            }

            /// <summary>
            /// Calls <see cref="DataLoop.InvalidateLoopParameters"/>
            /// </summary>
            public void InvalidateLoopParameters(Connection.CommsAddress Address, List<ParameterIDAndValueAndDPs> Parameters)
            {
                if (mLoop != null)
                {
                    mLoop.InvalidateLoopParameters(Address, Parameters);
                }
            }
            
            /// <summary>
            /// Stops a DataLoop if active and the MessageQueue
            /// </summary>
            public void Stop()
            {
            	if (mLoop != null)
            	{
            		mLoop.Stop();
            	}
                Queue.Stop(false);   
            }
            
            public void Dispose()
            {
            	Stop();
            }
        }

        private static List<Port> mPorts = new List<Port>();

        /// <summary>
        /// Gets a port for the protocol given
        /// </summary>
        public static Port ForProtocol(Protocol TheProtocol, out T_STATUS Status)
        {
            Port Result = null;
            Status = T_STATUS.OK;
            lock (mPorts)
            {
                foreach (Port Check in mPorts)
                {
                    if (Check.PortProtocol.Equals(TheProtocol))
                    {
                        Result = Check;
                        break;
                    }
                }
                if (Result == null)
                {
                    /* Add the new port structure */
                    Result = new Port();
                    
                    // Cloned so later changes to the caller's object cannot alter this key.
                    Result.PortProtocol = (Protocol)TheProtocol.Clone();
                    Status = Result.Queue.Go(Result.PortProtocol);
                    if (Status == T_STATUS.OK)
                    {
                        // The port is added to the list only after its queue has started
                        // successfully.
                        Result.ReferenceCount++;
                        mPorts.Add(Result);
                    }
                    else
                    {
                        // On failure the queue is stopped and nothing is added to the list.
                        Result.Queue.Stop(false);
                        Result = null;
                    }
                }
                else
                {
                    Result.ReferenceCount++;
                }
            }
            return(Result);
        }

        /// <summary>
        /// Releases a port
        /// </summary>
        public static void ReleasePort(Port ThePort, bool wait = false)
        {
            lock (mPorts)
            {
                // Counts at or below zero are treated as released.
                ThePort.ReferenceCount--;
                if (ThePort.ReferenceCount <= 0)
                {
                    ThePort.Queue.Stop(wait);
                    for (int Idx = 0; Idx < mPorts.Count; Idx++)
                    {
                        // Finds the port by protocol equality rather than by reference.
                        if (mPorts[Idx].PortProtocol.Equals(ThePort.PortProtocol))
                        {
                            mPorts.RemoveAt(Idx);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Releases a loop
        /// </summary>
        public static void ReleaseLoop(DataLoop TheLoop)
        {
        	lock (mPorts)
            {
                foreach (Port ThisPort in mPorts)
        		{
        			if (ThisPort.TheLoop == TheLoop)
        			{
        				ThisPort.LoopReferenceCount--;
        				// Each loop user also holds one port reference, so that reference is
        				// released here.
        				ReleasePort(ThisPort);
        				if (ThisPort.LoopReferenceCount <= 0)
        				{
        					// When the last loop user leaves, the loop is detached and disposed.
        					ThisPort.TheLoop = null;
        					ThisPort.LoopReferenceCount = 0;
                            TheLoop.Dispose();
        					return;
        				}
        				
        			}
        		}
        	}
        }

        /// <summary>
        /// Gets a loop for the protocol given
        /// </summary>
        public static DataLoop LoopForProtocol(Protocol TheProtocol, out T_STATUS Status)
        {
        	Port LoopPort = null;
        	DataLoop Result = null;
        	
        	Status = T_STATUS.FAILED_TO_REGISTER;

        	// Takes a port reference first. The loop shares that port.
        	LoopPort = PortManager.ForProtocol(TheProtocol, out Status);
        	if (Status == T_STATUS.OK)
			{
				// Locks the port list, as ReleaseLoop does, so two callers cannot both create a
				// loop for the same port.
				lock (mPorts)
				{
					if (LoopPort.TheLoop == null)
					{
						Result = new DataLoop(TheProtocol, out Status);
						if (Status == T_STATUS.OK)
						{
							LoopPort.TheLoop = Result;
							// The first user of a new loop sets the loop count to 1.
							LoopPort.LoopReferenceCount = 1;
						}
						else
						{
							Result.Dispose();
							ReleasePort(LoopPort);
						}
					}
					else
					{
						LoopPort.LoopReferenceCount++;
						Result = LoopPort.TheLoop;
					}
				}
			}
			else
			{
				// A failed port registration is reported as a general failure, whatever the
				// underlying status was.
				Status = T_STATUS.FAILED;
				Result = null;
			}
        	
        	return(Result);
        }
        #endregion Core Functionality
    }
}
