/*
 * Holds the RTU node range and serial port list for data binding, and checks the range through
 * IDataErrorInfo. Setting either node raises change events for both, so each node is checked
 * against the other again. The indexer stores its result in StartNodeError and EndNodeError, and
 * CanSave reads those flags. Reading RtuPorts adds any COM port that ComPortHelper reports and the
 * list does not yet hold.
 */
namespace FenveZa.Comms.UI.ConnectionHelpers
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using FenveZa.CommsServer;

    public class RtuSettings : ICloneable, IDataErrorInfo, INotifyPropertyChanged
	{
		private List<RtuPortSettings> rtuPorts;
		private bool selectedProtocol;
		private int? startRtuNode;
		private int? endRtuNode;

		public List<RtuPortSettings> ExcludedRtuPorts { get; set; }

		public List<RtuPortSettings> RtuPorts
		{
			get
			{
				// Each read adds newly reported ports, matched by PortNumber, with BaudRate "All".
				// Entries for ports that are no longer reported stay in the list, and existing
				// entries are left as they are.
				foreach (var comPort in ComPortHelper.GetPorts())
				{
					if (rtuPorts.Count(x => x.PortNumber == comPort.PortNumber) == 0)
					{
						rtuPorts.Add(new RtuPortSettings { PortNumber = comPort.PortNumber, BaudRate = "All", });
					}
				}
				return rtuPorts;
			}

			set
			{
				this.rtuPorts = value;
			}
		}

		public bool SelectedProtocol
		{
			get
			{
				return this.selectedProtocol;
			}

			set
			{
				this.selectedProtocol = value;
			}
		}

		public int? StartRtuNode
		{
			get
			{
				return this.startRtuNode;
			}

			set
			{
				this.startRtuNode = value;
				// Notifying the other node as well makes the binding ask again for its error. With
				// a start of 10 and an end of 5, both fields are flagged, and fixing one clears
				// the other.
				this.NotifyPropertyChanged("StartRtuNode");
				this.NotifyPropertyChanged("EndRtuNode");
			}
		}

		public int? EndRtuNode
		{
			get
			{
				return this.endRtuNode;
			}

			set
			{
				this.endRtuNode = value;
				this.NotifyPropertyChanged("EndRtuNode");
				this.NotifyPropertyChanged("StartRtuNode");
			}
		}

		public bool? CanSave
		{
			get
			{
				// Reflects only the flags left by the most recent indexer calls, so it is current
				// only after both nodes have been checked.
				return !this.StartNodeError && !this.EndNodeError;
			}
		}

		public bool StartNodeError { get; set; }

		public bool EndNodeError { get; set; }

		public RtuSettings()
		{
			this.ExcludedRtuPorts = new List<RtuPortSettings>();
			this.RtuPorts = ComPortHelper.GetPorts().Select(p => new RtuPortSettings { PortNumber = p.PortNumber, BaudRate = "All" }).ToList();
			// A new instance starts with the range 1 to 5 and with each reported port at BaudRate
			// "All".
			if (!this.StartRtuNode.HasValue)
			{
				this.StartRtuNode = 1;
			}

			if (!this.EndRtuNode.HasValue)
			{
				this.EndRtuNode = 5;
			}
		}

		public object Clone()
		{
			var clone = (RtuSettings)this.MemberwiseClone();
			// Both lists and their entries get their own copies, so edits on the clone leave the
			// original unchanged. An excluded entry that is also in the port list stays the same
			// object as the clone's copy of it.
			Func<RtuPortSettings, RtuPortSettings> copy = p => new RtuPortSettings { PortNumber = p.PortNumber, BaudRate = p.BaudRate, PortName = p.PortName, Description = p.Description };
			clone.rtuPorts = this.rtuPorts.Select(copy).ToList();
			clone.ExcludedRtuPorts = this.ExcludedRtuPorts.Select(p => this.rtuPorts.Contains(p) ? clone.rtuPorts[this.rtuPorts.IndexOf(p)] : copy(p)).ToList();
			return clone;
		}

		public string Error
		{
			get
			{
				// No error is reported for the whole object, only messages for single properties.
				return null;
			}
		}

		public string this[string name]
		{
			get
			{
				// Messages for one property are joined, each ending in a newline, and null means
				// the value is valid. A null node compares false in every check, so it raises no
				// error.
				string error = null;
				if (name == "StartRtuNode")
				{
					this.StartNodeError = false;
					if (this.StartRtuNode < 1 || this.StartRtuNode > 247)
					{
						error += Strings.SR.RTUIncorrectStartNodeValue + Environment.NewLine;
						this.StartNodeError = true;
					}

					if (this.StartRtuNode > this.EndRtuNode)
					{
						error += Strings.SR.RTUIncorrectStartNode + Environment.NewLine;
						this.StartNodeError = true;
					}
				}

				if (name == "EndRtuNode")
				{
					this.EndNodeError = false;
					if (this.EndRtuNode < 1 || this.EndRtuNode > 247)
					{
						error += Strings.SR.RTUIncorrectEndNodeValue + Environment.NewLine;
						this.EndNodeError = true;
					}

					if (this.EndRtuNode < this.StartRtuNode)
					{
						error += Strings.SR.RTUIncorrectEndNode + Environment.NewLine;
						this.EndNodeError = true;
					}
				}

				// Raised on every query so the binding reads CanSave again once the flags have
				// changed.
				this.NotifyPropertyChanged("CanSave");

				return error;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void NotifyPropertyChanged(string info)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(info));
			}
		}
	}
}
