using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.CommsServer;

namespace FenveZa.Comms.UI.ViewModels
{
	/// <summary>
	/// Represents a particular scan task - ie what is type of scan that is being performed as part of a
	/// comms scan. Or, which protocol is being used, ethernet, RTU, or Profibus
	/// </summary>
	public sealed class ScanTask : ViewModelBase
	{
		private ScanTaskStatus _status;
		private string _currentAction;

		public ScanTask(string taskName, Protocol proto)
		{
			Name = taskName;
			// The Status setter skips equal values. Pending is set here so that it is the starting
			// state.
			Status = ScanTaskStatus.Pending;
			Protocol = proto;
		}

		/// <summary>
		/// Gets the Protocol being used - Ethernet, RTU or Profibus
		/// </summary>
		public Protocol Protocol { get; private set; }

		/// <summary>
		/// Gets the name of the scan task - ie scanning protocol and node range
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Gets or sets the number of drives detected after a scan
		/// </summary>
		public int NumberOfDrives { get; set; }

		/// <summary>
		/// Gets or sets the number of ignored drive
		/// </summary>
		public int NumberOfIgnoredDrives { get; set; }

		/// <summary>
		/// Gets or sets the number of drives no contactable after the scan
		/// </summary>
		public int NumberOfUnreachableDrives { get; set; }

		/// <summary>
		/// The current status of this scan task
		/// </summary>
		public ScanTaskStatus Status
		{
			get
			{
				return _status;
			}
			set
			{
				if (value == _status)
				{
					return;
				}

				_status = value;
				RaisePropertyChanged("Status");
			}
		}

		/// <summary>
		/// The current action being performed as part of this scan task
		/// </summary>
		public string CurrentAction
		{
			get
			{
				return _currentAction;
			}
			set
			{
				if (value == _currentAction)
				{
					return;
				}

				_currentAction = value;
				RaisePropertyChanged("CurrentAction");
			}
		}

		public void SetCompletionActionMessage()
		{
			string message;
			// 0, 1 and more drives use separate texts. For example, 3 drives and 2 unreachable
			// gives the plural text followed by the unreachable suffix with 2.
			if (NumberOfDrives == 0)
			{
				message = Strings.SR.NoDrivesFound;
			}
			else if (NumberOfDrives == 1)
			{
				message = Strings.SR.OneDriveFount;
			}
			else
			{
				message = string.Format(Strings.SR.NDrivesFound, NumberOfDrives);
			}

			if (NumberOfUnreachableDrives > 0)
			{
				message += string.Format(Strings.SR.SR_TaskUnreachableNodesSuffix, NumberOfUnreachableDrives);
			}

			CurrentAction = message;
		}

		/// <summary>
		/// The count properties do not raise change notifications. Only CurrentAction and Status
		/// notify the view here.
		/// </summary>
		public void Reset()
		{
			CurrentAction = string.Empty;
			Status = ScanTaskStatus.Pending;
			NumberOfDrives = 0;
			NumberOfIgnoredDrives = 0;
			NumberOfUnreachableDrives = 0;
		}
	}
}
