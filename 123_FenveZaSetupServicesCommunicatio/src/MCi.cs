using FenveZa.CommsServer;

namespace FenveZa.Setup.Services.Communications.ECMP
{
    /// <summary>
    /// Option module on a drive, addressed by menu/parameter pairs; menu 0 holds common option
    /// settings and menu 1 holds settings specific to this module type.
    /// </summary>
    public class MCi : CommsOption
    {
        public enum T_PROGRAM_STATUS
        {
            NONE,
            STOPPED,
            RUN,
            ERROR
        }

        /// <summary>
        /// The raw value of parameter 1.3 is cast straight to the enum, so 0 reads as NONE, 3 as
        /// ERROR, and any other number gives an undefined enum value.
        /// </summary>
        public T_PROGRAM_STATUS ProgramStatus { get => (T_PROGRAM_STATUS)ParameterValue(1, 3); }
        public int AvailableCPUResources { get => ParameterValue(1, 4); }

		public bool AutoRunEnable
		{
			get
			{
                return ParameterValue(1, 13) == 1;
            }
			set
			{
                WriteParameter(1, 13, value == true ? 1 : 0);
            }
		}

		public bool GlobalRuntimeEnable
		{
			get
			{
                return ParameterValue(1, 14) == 1;
            }
			set
			{
                // The setter only writes and resets when the value changes, because each change
                // costs a module reset and the new setting takes effect only after that reset.
                if (GlobalRuntimeEnable != value)
                {
					//global runtime enable setting needs to be TRUE to allow RESET state to exit
					WriteParameter(1, 14, value == true ? 1 : 0);
					// The getter still returns the old value until this reset has completed.
					ResetModule(false);

					//global runtime enable setting doesn't update until resetting
				}
			}
		}

		public bool DisableResetOnTripClear
		{
			get
			{
                return ParameterValue(1, 15) == 1;
            }
			set
			{
                WriteParameter(1, 15, value == true ? 1 : 0);
            }
		}

		public bool EnableOORError
		{
			get
			{
                return ParameterValue(1, 17) == 1;
            }
			set
			{
                WriteParameter(1, 17, value == true ? 1 : 0);
            }
		}

		//user program start parameter
		//true = don't start user program
		public bool InhibitUserProgramStart
		{
			get
			{
                return ParameterValue(0, 36) == 1;
            }
			set
			{
                WriteParameter(0, 36, value == true ? 1 : 0);
            }
		}

        public int RunTimeErrorCode { get => ParameterValue(1, 49); }
		public int RunTimeErrorTaskID { get => ParameterValue(1, 50); }


		/// <summary>
		/// Healthy only when the drive reports healthy and both the runtime error code and task ID
		/// are zero; the out values are always filled so the caller can report which check failed.
		/// </summary>
		public bool IsHealthy(out bool DriveHealthy, out int MCiErrorCode, out int MCiErrorTaskID)
		{
			DriveHealthy = OnDrive.Healthy;
			MCiErrorCode = RunTimeErrorCode;
			MCiErrorTaskID = RunTimeErrorTaskID;

			if (DriveHealthy && MCiErrorCode == 0 && MCiErrorTaskID == 0)
				return true;

			return false;
		}

        public MCi(CommsDrive TheDrive, Protocol protocol, Connection.CommsAddress address, int slot) : base(TheDrive, protocol, address, slot)
        {
        }

		/// <summary>
		/// Each operation opens its own session and closes it before returning, so no connection
		/// stays open between calls. The boolean needs both a transport success and a device-side
		/// reset success.
		/// </summary>
		public bool Reset(int Value)
		{
			mComms.Online(

				500,
				328);

			ECMPResetResponse theresponse;
			T_RESPONSE_STATUS status = mComms.Reset(Value, out theresponse);

			mComms.Offline();

			if ((status == T_RESPONSE_STATUS.Success) && (theresponse != null) && (theresponse.ResetStatus == ResetStatus.Success))
				return true;

			return false;
		}

		public bool ResetWithStatus(int Value, out T_RESPONSE_STATUS outStatus)
		{
			mComms.Online(

				500,
				328);

			ECMPResetResponse theresponse;
			outStatus = mComms.Reset(Value, out theresponse);

			mComms.Offline();

			// This checks the status that was just returned in outStatus.
			if ((outStatus == T_RESPONSE_STATUS.Success) && (theresponse != null) && (theresponse.ResetStatus == ResetStatus.Success))
				return true;


			return false;
		}


		public bool DownloadFile(string FromFile, string ToFile)
		{

			mComms.Online(

				500,
				328);


			FileWriteDiskMessageResponse theresponse;
			T_RESPONSE_STATUS status = mComms.FileWriteFromDisk(FromFile, ToFile, out theresponse);

			mComms.Offline();

			if ((status == T_RESPONSE_STATUS.Success) && (theresponse != null) && (theresponse.Status == T_FILE_STATUS.Complete))
				return true;


			return false;
		}



		/// <summary>
		/// Firmware always goes to /fw/app. The caller's frame size replaces the usual 328, and
		/// longer timeouts are set for closing, creating, deleting and writing large files.
		/// </summary>
		public bool DownloadFirmwareFile(string FromFile, int MaxBytesPerFrame)
		{
			FileWriteOptions options = FileWriteOptions.None;

			mComms.Online(

				500,
				MaxBytesPerFrame);

			ASynchronousCommsUser.SetTimeouts(new Connection.CommunicationsTimeouts
			{
				DefaultTimeout = 2000, //speed up small comms operations
				FileCloseTimeout = 10000, //firmware files may take a long time to close
				FileCreateTimeout = 10000, //maybe need a bit of time to create the file
				FileDeleteTimeout = 10000, //allow more time to delete the app directory if required
				FileWriteTimeout = 10000, //firmware files take the longest to send so needs the longest timeout.  Larger the block size the less frequently messages are sent to the drive but the longer the timeout needs to be if we're waiting for a request to the HMI database to complete. 
				PostFileWriteTimeout = 500 //time to wait after the drive has received the whole file before it starts processing the data - reduce this if you're confident the drive will be ready in time to avoid file close timeouts
			});

			//if sending with maxbytes == 0 there can often be a reconnect issue where the closer message gets wiped off the comms
			//so use the single message download method 
			if (MaxBytesPerFrame > 0)
			{
				// With a frame size of zero the options stay None, which selects the
				// single-message download.
				options = FileWriteOptions.UseUnloggedDownload;
			}

			FileWriteDiskMessageResponse theresponse;
			T_RESPONSE_STATUS status = mComms.FirmwareWriteFromDisk(FromFile, "/fw/app", options, out theresponse);

			mComms.Offline();

			if ((status == T_RESPONSE_STATUS.Success) && (theresponse != null) && (theresponse.Status == T_FILE_STATUS.Complete))
				return true;

			return false;
		}


		public bool DownloadBytes(string FileName, byte[] Data)
		{
			mComms.Online(

				500,
				328);

			FileWriteBytesMessageResponse theresponse;
			T_RESPONSE_STATUS status = mComms.FileWrite(FileName, Data, out theresponse);

			mComms.Offline();

			if ((status == T_RESPONSE_STATUS.Success) && (theresponse != null) && (theresponse.Status == T_FILE_STATUS.Complete))
				return true;

			return false;
		}

		/// <summary>
		/// The user program is written to /sys/prog/user with a 5000 timeout, ten times the 500
		/// used by the other operations.
		/// </summary>
		public bool DownloadUBA(string SourceFilePath)
		{
			mComms.Online(

				5000,
				328);

			FileWriteDiskMessageResponse theresponse;
			T_RESPONSE_STATUS status = mComms.FileWrite(SourceFilePath, "/sys/prog/user", out theresponse);

			mComms.Offline();

			if ((status == T_RESPONSE_STATUS.Success) && (theresponse != null) && (theresponse.Status == T_FILE_STATUS.Complete))
				return true;

			return false;
		}

        /// <summary>
        /// A success is stored in the shared static status and a failure is not stored, so after a
        /// failed call that status still holds the result of an earlier operation.
        /// </summary>
        public void ProgramStart()
        {
			mComms.Online(

				500,
				328);

			ECMPProgramControlResponse theresponse;
			T_RESPONSE_STATUS status = mComms.ProgramStart(out theresponse);
			mComms.Offline();

            if (status == T_RESPONSE_STATUS.Success)
                ParameterInformation.Status = status;
        }

        public void ProgramStop()
        {
			mComms.Online(

				500,
				328);

			ECMPProgramControlResponse theresponse;
			T_RESPONSE_STATUS status = mComms.ProgramStop(out theresponse);
			mComms.Offline();

            if (status == T_RESPONSE_STATUS.Success)
                ParameterInformation.Status = status;
        }

        public void ProgramResetWarm()
        {
			mComms.Online(

				500,
				328);

			ECMPProgramControlResponse theresponse;
			T_RESPONSE_STATUS status = mComms.ProgramResetWarm(out theresponse);

			mComms.Offline();

			if (status == T_RESPONSE_STATUS.Success)
				ParameterInformation.Status = status;
		}

        public void ProgramResetCold()
        {
			mComms.Online(

				500,
				328);

			ECMPProgramControlResponse theresponse;
			T_RESPONSE_STATUS status = mComms.ProgramResetCold(out theresponse);
			mComms.Offline();

            if (status == T_RESPONSE_STATUS.Success)
                ParameterInformation.Status = status;
        }

        public void ProgramResetOrigin()
        {
			mComms.Online(

				500,
				328);

			ECMPProgramControlResponse theresponse;
			T_RESPONSE_STATUS status = mComms.ProgramResetOrigin(out theresponse);
			mComms.Offline();

            if (status == T_RESPONSE_STATUS.Success)
                ParameterInformation.Status = status;
        }

		/// <summary>
		/// Auto-run and reset-on-trip-clear suppression are forced on only for the duration of one
		/// module reset, then put back as they were. The result is read after a 3 s wait plus the
		/// reset's own wait, so a program that starts more slowly reads as not running.
		/// </summary>
		public bool MakeUserProgramRun()
		{
			//ensure program can run before proceeding
			bool oldautorunsetting = AutoRunEnable;
			bool oldresetontripclear = DisableResetOnTripClear;

			AutoRunEnable = true;
			DisableResetOnTripClear = true;

			ResetModule(false);
			BlockingComms.WaitForSeconds(3);

			//restore these settings after initial control board setup is complete
			AutoRunEnable = oldautorunsetting;
			DisableResetOnTripClear = oldresetontripclear;

			return (this.ProgramStatus) == T_PROGRAM_STATUS.RUN;
		}


		/// <summary>
		/// Returns true when the program is stopped or when no program is present.
		/// </summary>
		public bool MakeUserProgramStop()
		{
			// Setting autorun to false
			//  ensures the program does not autostart even on a reset. However,
			//  it has no effect on the current running status of the program. In order
			//	to finally have the program stop we call ResetModule()
			bool oldautorunsetting = AutoRunEnable;
			AutoRunEnable = false;

			ResetModule(false);
			BlockingComms.WaitForSeconds(3);
			AutoRunEnable = oldautorunsetting;

			var programStatus = this.ProgramStatus;
			return ((programStatus == T_PROGRAM_STATUS.STOPPED) || (programStatus == T_PROGRAM_STATUS.NONE));
		}

		/// <summary>
		/// Success means the application file is confirmed gone, whether it was deleted now or was
		/// never there. A file that still exists after the delete attempt leaves success false.
		/// </summary>
		public bool DeleteUserProgram()
		{
			FileDeleteMessageResponse theresponse;
			FileExistsResponse filestatus;

			bool success = false;

			mComms.Online(

				500,
				328);

			T_RESPONSE_STATUS status = mComms.FileExists("/fs/uf/Application.app", out filestatus); //file exists

			if (status == T_RESPONSE_STATUS.Success)
			{
				mComms.FileDelete("/fs/uf/Application.app", out theresponse); //delete the file

				status = mComms.FileExists("/fs/uf/Application.app", out filestatus); //check that it is gone

				if (status == T_RESPONSE_STATUS.FileNotFound)
				{
					success = true;
				}
			}
			else if (status == T_RESPONSE_STATUS.FileNotFound)
			{
				success = true;
			}

			mComms.Offline();

			// A reset is needed only when the module still reports a loaded program; the final
			// check decides the result whatever happened to the file.
			if (success && this.ProgramStatus != T_PROGRAM_STATUS.NONE)
			{
				this.ResetModule(false);
				BlockingComms.WaitForSeconds(3);
			}

			return this.ProgramStatus == T_PROGRAM_STATUS.NONE;
		}
	}
}
