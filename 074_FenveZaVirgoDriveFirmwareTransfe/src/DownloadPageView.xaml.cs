using System;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Controls;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Common.Utils;
using FenveZa.Virgo.Drive.FirmwareTransfer.Strings;
using FenveZa.Virgo.Drive.FirmwareTransfer.Common;
using FenveZa.Virgo.Drive.FirmwareTransfer.Options;
using static FenveZa.Setup.Core;
using FenveZa.Devices;
using System.Threading;
using System.Windows;
using System.Runtime.CompilerServices;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Connection;

namespace FenveZa.Virgo.Drive.FirmwareTransfer
{
	///<summary>
	///Code behind for the DownloadPageView
	///</summary>
	public partial class DownloadPageView : UserControl, INotifyPropertyChanged
	{
		private string _progress;
		private string _tempProgress;
		private string _fileName;
		private string _powerFileName;
		private string _result;
		private FileHeaderKey _fileType;
		private FileHeaderKey _powerFileType;
		private int _percentProgress;

		private DialogAction _buttonAction;
		private BackupAction _backupAction;

		private ICommand _dialogActionCommand;
		private ICommand _downloadButtonCommand;

		/// <summary>
		/// Constructor
		/// </summary>
		public DownloadPageView()
		{
			InitializeComponent();
			ButtonAction = DialogAction.NoAction;
			this.BackupAction = BackupAction.None;

			// The view binds to itself, so the XAML bindings resolve to the properties of this
			// class.
			DataContext = this;
			this.PowerTransferFinished = false;
			this.SaveParametersFinished = false;

			// Starts with the arrow cursor so BackOk is true before any transfer.
			System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
		}

		///<summary>
		///Indicates whether the dialogue is downloading, has downloaded or failed
		///</summary>
		public DialogAction ButtonAction
		{
			get { return _buttonAction; }
			set
			{
				_buttonAction = value;
				switch (value)
				{
				case DialogAction.NoAction:
					PercentProgress = 0;
					break;
				case DialogAction.Failed:
					PercentProgress = 0;
					// Restores the cursor on failure so BackOk becomes true again.
					System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
					RaisePropertyChanged("BackOk");
					break;
				default:
					break;
				}
				RaisePropertyChanged("ButtonAction");
				// ActionButtonImage is computed from ButtonAction and has no setter, so it must be
				// raised here for the image to follow.
				RaisePropertyChanged("ActionButtonImage");
				RequeryDialogActionCanExecute();
			}
		}

		/// <summary>
		/// Indicates whether a system backup is being performed
		/// </summary>
		public BackupAction BackupAction
		{
			get { return _backupAction; }
			set
			{
				_backupAction = value;
				RequeryDialogActionCanExecute();
			}
		}

		/// <summary>
		/// The cast assumes DialogActionCommand is always the DelegateCommand built in its getter;
		/// the null check only guards a null result.
		/// </summary>
		private void RequeryDialogActionCanExecute()
		{
			((DelegateCommand)this.DialogActionCommand)?.RaiseCanExecuteChanged();
		}

		///<summary>
		///Indicates the image to display on the dialogue bar
		///</summary>
		public Uri ActionButtonImage
		{
			get
			{
				switch (ButtonAction)
				{
				case DialogAction.NoAction:
				case DialogAction.Downloaded:
				case DialogAction.Failed:
					// The tick is shown for every finished or idle state; the cross appears only
					// while downloading, when the button acts as cancel.
					return PackUriHelper.CreateAssemblyRelativeUri("Images/Tick.png");
				case DialogAction.Downloading:
					return PackUriHelper.CreateAssemblyRelativeUri("Images/Cross.png");
				default:
					return null;
				}
			}
		}

		///<summary>
		///Command for pushing the action button
		///</summary>
		public ICommand DialogActionCommand
		{
			get
			{
				if (_dialogActionCommand == null)
				{
					_dialogActionCommand = new DelegateCommand(DoAction, DoCanAction);
				}
				return _dialogActionCommand;
			}
		}

		///<summary>
		///Command for pushing the download button
		///</summary>
		public ICommand DownloadButtonCommand
		{
			get
			{
				// The command is created once, so RaiseCanExecuteChanged reaches the instance a
				// binding already holds.
				if (_downloadButtonCommand == null)
				{
					_downloadButtonCommand = new DelegateCommand(DoDownloadAction, DoCanDownloadAction);
				}
				return _downloadButtonCommand;
			}
		}

		///<summary>
		///Name of file to download
		///</summary>
		public string FileName
		{
			get
			{
				return this._fileName;
			}
			set
			{
				this._fileName = value;
				// The download button depends on the file name, so its state is requeried here.
				((DelegateCommand)this.DownloadButtonCommand).RaiseCanExecuteChanged();
				this.RaisePropertyChanged("FileName");
			}
		}

		///<summary>
		///Name of file to download
		///</summary>
		public string PowerFileName
		{
			get
			{
				return this._powerFileName;
			}
			set
			{
				this._powerFileName = value;
				this.RaisePropertyChanged("PowerFileName");
			}
		}

		///<summary>
		///Type of file to download (e.g. Firmware, I/O or Application)
		///It is used when showing the transfer dialog and the transfer is triggered from the parameter UI 
		///</summary>
		public FileHeaderKey FileType
		{
			get
			{
				return _fileType;
			}
			set
			{
				_fileType = value;
				this.RaisePropertyChanged("FileType");
			}
		}

		///<summary>
		///Type of file to download (e.g. Firmware, I/O or Application)
		///</summary>
		public FileHeaderKey PowerFileType
		{
			get
			{
				return _powerFileType;
			}
			set
			{
				_powerFileType = value;
				this.RaisePropertyChanged("PowerFileType");
			}
		}

		///<summary>
		///Download logfile
		///</summary>
		public string Progress
		{
			get
			{
				return _progress;
			}
			set
			{
				_progress = value;
				RaisePropertyChanged("Progress");
			}
		}

		///<summary>
		///Function message on completion
		///</summary>
		public string Result
		{
			get
			{
				return _result;
			}
			set
			{
				_result = value;
				RaisePropertyChanged("Result");
			}
		}

		/// <summary>
		/// Progress bar value
		/// </summary>
		public int PercentProgress
		{
			get
			{
				return this._percentProgress;
			}
			set
			{
				this._percentProgress = value;
				this.RaisePropertyChanged("PercentProgress");
			}
		}

		/// <summary>
		/// Flags indicating whether save parameters has finsihed
		/// </summary>
		public bool SaveParametersFinished { get; set; }

		/// <summary>
		/// Flags indicating whether power transfer is finished
		/// </summary>
		public bool PowerTransferFinished { get; set; }

		/// <summary>
		/// Flag indicating whether Gt8V2 Image is finished.
		/// </summary>
		public bool Gt8V2ImageFinished { get; set; }

		/// <summary>
		/// Flags indicating whether an update is in progress
		/// </summary>
		public bool IsUpdatingDriveFirmware { get; set; }

		/// <summary>
		/// Indicates drive comms netwirk type
		/// </summary>        
		public CommsAddress CommsAddress { get; set; }

		/// <summary>
		/// Indicate that the drive comms network is an RTU bus
		/// </summary>
		public bool IsRtuComms
		{
			get
			{
				// Throws if CommsAddress has not been set, and this getter runs whenever
				// IsUpdatingDriveFirmwareOnRtu is read, including from the XAML binding.
				return !CommsAddress.IsIPBased;
			}
		}

		/// <summary>
		/// Indicates a firmware update is in progress on an RTU network
		/// </summary>
		public bool IsUpdatingDriveFirmwareOnRtu
		{
			get
			{
				return IsUpdatingDriveFirmware && IsRtuComms;
			}
		}

		/// <summary>
		/// Indicates whether product dependent next is permitted
		/// </summary>
		public Boolean NextOk
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Indicates whether product dependent back is permitted
		/// </summary>
		public Boolean BackOk
		{
			get
			{
				// Back is allowed only while the arrow cursor is shown, so any wait cursor set by
				// a transfer also blocks going back.
				return System.Windows.Input.Mouse.OverrideCursor == Cursors.Arrow;
			}
		}

		///<summary>
		///Event indicating that a download is to be performed
		///</summary>
		public event EventHandler FileDownload;

		///<summary>
		///Event indicating that the dialogue action button has been pressed
		///</summary>
		public event EventHandler DialogClosing;

		/// <summary>
		/// Event handler indicating that a download action has been requested.
		/// </summary>
		public event EventHandler DownloadActionRequested;

		///<summary>
		///Event indicating that property has been changed
		///</summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
		{
		   add
		   {
		      // Handlers are held through the weak event manager so a subscriber does not stay
		      // alive only because it listens to this page.
		      this.WeakEventManager.AddEventHandler(value, "PropertyChanged");
		   }
		   remove
		   {
		      this.WeakEventManager.RemoveEventHandler(value, "PropertyChanged");
		   }
		}

		private readonly FenveZa.Common.Weak.WeakEventManager WeakEventManager = new FenveZa.Common.Weak.WeakEventManager();

		/// <summary>
		/// Handles raising the property changed events
		/// </summary>
		/// <param name="propertyName">Name of the property changed</param>
		private void RaisePropertyChanged([CallerMemberName] string propertyName = "")
		{
			this.WeakEventManager.HandleEvent("PropertyChanged", this, new PropertyChangedEventArgs(propertyName));
		}
 
		/// <summary>
		/// Refresh the view of this when a parameters update is being made
		/// </summary>
		public void RefreshView()
		{
			// Raised by hand because IsUpdatingDriveFirmwareOnRtu is computed from auto properties
			// that raise no change themselves.
			RaisePropertyChanged("IsUpdatingDriveFirmwareOnRtu");
		}

		///<summary>
		///Resets the progress window
		///</summary>
		public void ProgressWindowReset()
		{
			this._tempProgress = string.Empty;
			this.Progress = string.Empty;
			this.ShowProgress(string.Empty, false);
		}

		/// <summary>
		/// Shows the file transfer process has completed in near realtime;
		/// Sets the dialog flag back to a None state from the in progress state;
		/// Wraps the cursor back to normal for intereactivity
		/// <param name="programmingTime">Time the programming took.</param>
		/// </summary>
		public void DownloadFinished(string programmingTime)
		{
			ShowProgress(programmingTime);
			System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
			RaisePropertyChanged("BackOk");
		}

		/// <summary>
		/// Handles the downloading of the power DLL.
		/// </summary>
		public void PowerDownloadFinished()
		{
			// Wait for 10 seconds for drive to restart.
			BlockingWaitDialog.Block(10000, SR.Waiting_for_drive);
			// After the restart wait the main file download is requested, which repeats the
			// FileName check and shows a warning if no file is set.
			DoDownloadAction();
		}

		/// <summary>
		/// Display progress log comments
		/// </summary>
		/// <param name="progress">String to be appended to the progress log</param>
		/// <param name="addNewLine">flag to indicate whether or not to add a new line after existing</param>
		public void ShowProgress(string progress, Boolean addNewLine = true)
		{
			if (addNewLine)
			{
				this.Progress += progress + "\n";
				// _tempProgress holds the log up to the last full line, so a later call with
				// addNewLine false replaces only the trailing partial line instead of stacking
				// updates.
				this._tempProgress = this.Progress;
			}
			else
			{
				// Overwrites whatever partial text followed the last full line; for example with
				// log "A\n" and calls "10%" then "20%", the box shows "A\n20%", not "A\n10%20%".
				Progress = _tempProgress + progress;
			}
		}

		/// <summary>
		/// Handles communication Timeout messaging
		/// Clears informational icons from the UI and restores the cursor.
		/// </summary>
		public void Timeout()
		{
			ButtonAction = DialogAction.NoAction;
			// Replaces the whole log rather than appending, and _tempProgress is not updated, so a
			// later partial line puts back the earlier log.
			Progress = SR.CommsLost;
			System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
			// The ButtonAction setter above already raised both of these; the repeat has no
			// further effect on the values.
			RaisePropertyChanged("ActionButtonImage");
			RaisePropertyChanged("ButtonAction");
			RaisePropertyChanged("BackOk");
		}

		/// <summary>
		/// Performs a saving precedure to EEPROM for a given device context
		/// </summary>
		/// <param name="device">Instance of device</param>
		public void EEPROMSave(IDevice device)
		{
			device.SaveToValueProvider(true);
			// The 5000 ms wait blocks the page while the drive writes its settings to memory.
			BlockingWaitDialog.Block(5000, SR.WaitingForEEPROMSave);
		}

		/// <summary>
		/// Download the contents of the download page
		/// </summary>
		public void DoTransfer()
		{
			// Without a FileDownload subscriber nothing is shown and the button state is left
			// untouched.
			if (FileDownload == null)
			{
				return;
			}
			System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

			//Set the button image to reflect the fact a download is in progress.
			ButtonAction = DialogAction.NoAction;
			ButtonAction = DialogAction.Downloading;
			RaisePropertyChanged("ActionButtonImage");
			RaisePropertyChanged("ButtonAction");
			// BackOk reads the wait cursor set above, so it must be raised after the cursor change
			// to report false while the transfer runs.
			RaisePropertyChanged("BackOk");

			try
			{
				 // Runs synchronously on the calling thread; the wait cursor stays until
				 // DownloadFinished, Timeout or a Failed state restores the arrow.
				 FileDownload(this, EventArgs.Empty);
			}
			catch (Exception ex)
			{
				// The cursor is restored and ButtonAction set to Failed, so DoCanAction and
				// DoCanDownloadAction can return true again after this error.
				System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
				ButtonAction = DialogAction.Failed;
				((DelegateCommand)this.DownloadButtonCommand).RaiseCanExecuteChanged();
				MessageDialog.Error(SR.SeriousIssueCloseTool, SR.Error, ex.Message);
			}
		}

		/// <summary>
		/// Event handler indicating that a button action has been requested.
		/// </summary>
		private void DoAction()
		{
			DialogClosing?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Determine whether action may be performed
		/// </summary>
		/// <returns>Boolean indicating whether action may be performed</returns>
		private Boolean DoCanAction()
		{
			// The action button is enabled only when no transfer is running and no backup is
			// active.
			return (this.ButtonAction != DialogAction.Downloading) && (this.BackupAction == BackupAction.None);
		}

		/// <summary>
		/// Event handler indicating that a download action has been requested.
		/// </summary>
		private void DoDownloadAction()
		{
			if (string.IsNullOrEmpty(FileName))
			{
				MessageDialog.Warning(SR.NoFileSelected, SR.FirmwareTransfer);
				return;
			}

			DownloadActionRequested?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// Determine whether download action may be performed
		/// </summary>
		/// <returns>Boolean indicating whether download action may be performed</returns>
		private Boolean DoCanDownloadAction()
		{
			// Also requires a file name, matching the guard in DoDownloadAction.
			return (this.ButtonAction != DialogAction.Downloading) && (this.BackupAction == BackupAction.None) && (!string.IsNullOrEmpty(this.FileName));
		}
	}
}
