/*
 * Compares the device fitted in one option slot of the offline configuration with the device
 * reported in the same slot of a connected drive. The slot-number setters record whether each side
 * has a slot at all, then refresh. The offline classifier is looked up through the offline drive's
 * slot, while the connected one comes from ConnectedSlotClassifier properties for the matching
 * slot. Captions tell "no slot", "empty slot" and a device name apart, and a mismatch compares
 * classifiers while ignoring version.
 */
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Connect.Views.ProjectOverview.Drives;
using FenveZa.Connect.Views.ProjectOverview.Segments.Base;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using FenveZa.Devices;
using FenveZa.Services.Devices;

namespace FenveZa.Connect.Views.ProjectOverview.Segments
{
	public class SlotClassifierSegment : ClassifierSegment, ISlotSegment
	{
		/// <summary>
		/// These flags mirror whether the matching slot number is non-null. They separate a missing
		/// slot from a slot that exists but is empty.
		/// </summary>
		private bool _hasOfflineSlot;
		private bool _hasConnectedSlot;
		private int? _connectedSlotNumber;
		private int? _offlineSlotNumber;

		internal SlotClassifierSegment(SlotOverview slotOverview)
		{
			Title = slotOverview.SlotTitle;
		}

		public int? OfflineSlotNumber
		{
			get { return _offlineSlotNumber; }
			set
			{
				if (_offlineSlotNumber != value)
				{
					_offlineSlotNumber = value;
					_hasOfflineSlot = value != null;
					Refresh();
				}
			}
		}

		public int? ConnectedSlotNumber
		{
			get { return _connectedSlotNumber; }
			set
			{
				if (_connectedSlotNumber != value)
				{
					_connectedSlotNumber = value;
					_hasConnectedSlot = value != null;
					Refresh();
				}
			}
		}

		protected override string Title { get; }

		public override void UpdateOfflineValue(IDrive offlineDrive)
		{
			// A null slot number, a missing slot or an empty slot all give a null offline
			// classifier.
			OfflineValue = OfflineSlotNumber == null ? null : offlineDrive.Slot(OfflineSlotNumber.Value)?.Device?.Classifier;
		}

		public override void UpdateConnectedValue(IConnectedProperty connectedSlotProperty)
		{
			var slotClassifier = connectedSlotProperty as ConnectedSlotClassifier;
			if (slotClassifier != null)
			{
				if (slotClassifier.SlotNumber == ConnectedSlotNumber)
					ConnectedValue = slotClassifier.Classifier;
			}
		}

		protected override void RefreshCaption()
		{
			OfflineCaption = GetSlotDeviceName(OfflineValue, _hasOfflineSlot);

			if (HasActiveComms)
			{
				Caption = GetSlotDeviceName(ConnectedValue, _hasConnectedSlot);
				// When both sides show the same device name but differ beyond version, the product
				// value is appended to both captions, e.g. "Name (12)" and "Name (15)", so the
				// difference can be seen.
				if (_hasConnectedSlot && _hasOfflineSlot && ConnectedValue != null && OfflineValue != null &&
				    Caption == OfflineCaption && !ConnectedValue.EqualsIgnoreVersion(OfflineValue))
				{
					Caption = $"{Caption} ({ConnectedValue.Product.Value})";
					OfflineCaption = $"{OfflineCaption} ({OfflineValue.Product.Value})";
				}
			}
			else
			{
				Caption = OfflineCaption;
			}
		}

		protected override bool DetermineMismatchStatus()
		{
			bool mismatch;
			if (HasActiveComms)
			{
				// Slot presence is checked before content. A slot on one side only is a mismatch,
				// and two filled slots mismatch only when their classifiers differ ignoring
				// version. Without comms no mismatch is reported.
				if (!_hasConnectedSlot && !_hasOfflineSlot)
					mismatch = false;
				else if (!_hasConnectedSlot && _hasOfflineSlot)
					mismatch = true;
				else if (_hasConnectedSlot && !_hasOfflineSlot)
					mismatch = true;
				else if (_hasConnectedSlot && _hasOfflineSlot)
				{
					if (ConnectedValue == null && OfflineValue == null)
						mismatch = false;
					else if (ConnectedValue == null || OfflineValue == null)
						mismatch = true;
					else
						mismatch = !ConnectedValue.EqualsIgnoreVersion(OfflineValue);
				}
				else
					mismatch = false;
			}
			else
				mismatch = false;

			return mismatch;
		}

		protected override string CreateToolTipMessage()
		{
			return Mismatch == null
				       ? HasActiveComms
					         ? _hasConnectedSlot
						           ? ConnectedValue == null
							             ? SR.Slot_Empty_ToolTip
							             : null
						           : SR.Slot_NoSlot_ToolTip
					         : _hasOfflineSlot
						           ? OfflineValue == null
							             ? SR.Slot_Empty_ToolTip
							             : null
						           : SR.Slot_NoSlot_ToolTip
				       : null;
		}

		private string GetSlotDeviceName(IClassifier classifier, bool hasSlot)
		{
			return
				!hasSlot
					? SR.Slot_NoSlot
					: classifier != null
						  ? classifier.DeviceName
						  : SR.Slot_Empty;
		}
	}
}
