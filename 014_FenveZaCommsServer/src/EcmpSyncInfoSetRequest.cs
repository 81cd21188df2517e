/*
 * Encodes and decodes an ECMP sync-info SET request whose optional settings are nullable
 * properties. The Attributes list names the settings that are present. ToBytes writes the base
 * class bytes and then, for each listed attribute, an attribute id, a length byte and the value.
 * FromBytes reads a count followed by such id-length-value entries and fills in a new request.
 * Attributes is built from the properties on its first read and then kept, so set every property
 * before Attributes or ToBytes is first used.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace FenveZa.CommsServer
{
	/// <summary>
	/// A EcmpSyncInfoSetRequest message 
	/// </summary>
	public class EcmpSyncInfoSetRequest : ECMPSyncInfoRequest
	{
		/// <summary>
		/// Cached attribute list; it stays null until Attributes is first read or a list is
		/// assigned.
		/// </summary>
		private System.Collections.ObjectModel.Collection<T_SYNC_INFO_ATTRIBUTE> _attributes;
		#region properties

		public override T_SYNC_INFO_REQUEST_MODE Mode => T_SYNC_INFO_REQUEST_MODE.SET;
		public override System.Collections.ObjectModel.Collection<T_SYNC_INFO_ATTRIBUTE> Attributes
		{
			get
			{
				// The list is built only once. A property set after this point is not added unless
				// the setter first puts the list back to null.
				if (_attributes == null)
				{
					_attributes = new System.Collections.ObjectModel.Collection<T_SYNC_INFO_ATTRIBUTE>();
					if (this.ProtocolLayer != null)
					{
						_attributes.Add(T_SYNC_INFO_ATTRIBUTE.PROTOCOL_LAYER);
					}

					if (this.DelayMethod != null)
					{
						_attributes.Add(T_SYNC_INFO_ATTRIBUTE.DELAY_METHOD);
					}

					if (this.OneStepTwoStep != null)
					{
						_attributes.Add(T_SYNC_INFO_ATTRIBUTE.ONE_STEP_TWO_STEP);
					}

					if (this.InhibitDriveSync != null)
					{
						_attributes.Add(T_SYNC_INFO_ATTRIBUTE.INHIBIT_DRIVE_SYNC);
					}

					if (this.PreferredSyncMaster != null)
					{
						_attributes.Add(T_SYNC_INFO_ATTRIBUTE.PREFERRED_SYNC_MASTER);
					}

					if (this.ClockDomain != null)
					{
						_attributes.Add(T_SYNC_INFO_ATTRIBUTE.CLOCK_DOMAIN);
					}

					if (this.JitterThreshold != null)
					{
						_attributes.Add(T_SYNC_INFO_ATTRIBUTE.JITTER_THRESHOLD);
					}

					if (this.SyncStableWindow != null)
					{
						_attributes.Add(T_SYNC_INFO_ATTRIBUTE.SYNC_STABLE_WINDOW);
					}
				}
				return _attributes;
			}
			set => _attributes = value;
		}

		public T_SYNC_INFO_PROTOCOL_LAYER? ProtocolLayer { get; set; }
		public T_SYNC_INFO_DELAY_METHOD? DelayMethod { get; set; }
		public T_SYNC_INFO_ONE_STEP_TWO_STEP? OneStepTwoStep { get; set; }
		public byte? InhibitDriveSync { get; set; }
		public byte? PreferredSyncMaster { get; set; }
		public byte? ClockDomain { get; set; }
		public uint? JitterThreshold { get; set; }
		public uint? SyncStableWindow { get; set; }
		#endregion

		#region public methods

		internal override byte[] ToBytes()
		{
			var bytes = new List<byte>();
			bytes.AddRange(base.ToBytes());
			// The list order fixes the wire order, which for a built list is the order of the
			// checks above. Each listed attribute's property must hold a value, because .Value on
			// a null one throws.
			foreach (T_SYNC_INFO_ATTRIBUTE att in Attributes)
			{
				bytes.Add((byte)att);
				switch (att)
				{
					case T_SYNC_INFO_ATTRIBUTE.PROTOCOL_LAYER:
						bytes.Add(1);
						bytes.Add((byte)this.ProtocolLayer.Value);
						break;
					case T_SYNC_INFO_ATTRIBUTE.DELAY_METHOD:
						bytes.Add(1);
						bytes.Add((byte)this.DelayMethod.Value);
						break;
					case T_SYNC_INFO_ATTRIBUTE.ONE_STEP_TWO_STEP:
						bytes.Add(1);
						bytes.Add((byte)this.OneStepTwoStep.Value);
						break;
					case T_SYNC_INFO_ATTRIBUTE.INHIBIT_DRIVE_SYNC:
						bytes.Add(1);
						bytes.Add(this.InhibitDriveSync.Value);
						break;
					case T_SYNC_INFO_ATTRIBUTE.PREFERRED_SYNC_MASTER:
						bytes.Add(1);
						bytes.Add(this.PreferredSyncMaster.Value);
						break;
					case T_SYNC_INFO_ATTRIBUTE.CLOCK_DOMAIN:
						// For example, ClockDomain = 3 gives three bytes: the CLOCK_DOMAIN id, the
						// length 1 and the value 3.
						bytes.Add(1);
						bytes.Add(this.ClockDomain.Value);
						break;
					case T_SYNC_INFO_ATTRIBUTE.JITTER_THRESHOLD:
						// Four-byte values have their byte order swapped before BitConverter turns
						// them into bytes, and FromBytes reads them back with the big-endian
						// reader.
						bytes.Add(4);
						bytes.AddRange(BitConverter.GetBytes(ByteManipulators.SwapByteOrder(this.JitterThreshold.Value)));
						break;
					case T_SYNC_INFO_ATTRIBUTE.SYNC_STABLE_WINDOW:
						bytes.Add(4);
						bytes.AddRange(BitConverter.GetBytes(ByteManipulators.SwapByteOrder(this.SyncStableWindow.Value)));
						break;
					case T_SYNC_INFO_ATTRIBUTE.SYNC_STATUS:
					case T_SYNC_INFO_ATTRIBUTE.GRANDMASTER_EUI:
					case T_SYNC_INFO_ATTRIBUTE.MOTION_CYCLE_TIME:
					case T_SYNC_INFO_ATTRIBUTE.JITTER_FROM_GM:
					case T_SYNC_INFO_ATTRIBUTE.PTP_TIME:
						// Read-only attributes can reach this point only through a list given to
						// the setter, and they cannot be sent in a SET.
						throw new InvalidOperationException("Cannot set readonly attributes");
					default:
						throw new ArgumentOutOfRangeException();
				}
			}
			return bytes.ToArray();
		}

		internal static EcmpSyncInfoSetRequest FromBytes(byte[] b, ref int from)
		{
			// The first byte is the number of entries, and each entry is an attribute byte, a
			// length byte and then that many data bytes. Indexing past the end of b throws.
			byte attributeCount = b[from++];
			var request = new EcmpSyncInfoSetRequest();
			for (int i = 0; i < attributeCount; i++)
			{
				T_SYNC_INFO_ATTRIBUTE att = (T_SYNC_INFO_ATTRIBUTE)b[from++];
				byte dataLength = b[from++];
				// The four-byte readers advance this copy rather than from, so from moves only by
				// dataLength.
				int oldFrom = from;
				switch (att)
				{
					case T_SYNC_INFO_ATTRIBUTE.PROTOCOL_LAYER:
						request.ProtocolLayer = (T_SYNC_INFO_PROTOCOL_LAYER)b[from];
						break;
					case T_SYNC_INFO_ATTRIBUTE.DELAY_METHOD:
						request.DelayMethod = (T_SYNC_INFO_DELAY_METHOD)b[from];
						break;
					case T_SYNC_INFO_ATTRIBUTE.ONE_STEP_TWO_STEP:
						request.OneStepTwoStep = (T_SYNC_INFO_ONE_STEP_TWO_STEP)b[from];
						break;
					case T_SYNC_INFO_ATTRIBUTE.INHIBIT_DRIVE_SYNC:
						request.InhibitDriveSync = b[from];
						break;
					case T_SYNC_INFO_ATTRIBUTE.PREFERRED_SYNC_MASTER:
						request.PreferredSyncMaster = b[from];
						break;
					case T_SYNC_INFO_ATTRIBUTE.CLOCK_DOMAIN:
						request.ClockDomain = b[from];
						break;
					case T_SYNC_INFO_ATTRIBUTE.JITTER_THRESHOLD:
						request.JitterThreshold = ByteManipulators.FromBigEndianBytesUINT32(b, ref oldFrom);
						break;
					case T_SYNC_INFO_ATTRIBUTE.SYNC_STABLE_WINDOW:
						request.SyncStableWindow = ByteManipulators.FromBigEndianBytesUINT32(b, ref oldFrom);
						break;
					case T_SYNC_INFO_ATTRIBUTE.SYNC_STATUS:
					case T_SYNC_INFO_ATTRIBUTE.GRANDMASTER_EUI:
					case T_SYNC_INFO_ATTRIBUTE.MOTION_CYCLE_TIME:
					case T_SYNC_INFO_ATTRIBUTE.JITTER_FROM_GM:
						//these are readonly attributes so its not important to handle them for SET requests
						break;
				}
				// Skipping by the declared length keeps the position right for every attribute,
				// including ones this switch ignores or does not know.
				from = from + dataLength;
			}
			return request;
		}
		#endregion
	}


}
