/*
 * Builds the CREATE form of a cyclic link request and turns it into bytes. The Attributes getter
 * works out an ordered list of attribute codes from three things: which optional properties are
 * set, the link direction and the inherited UseLegacyCommand flag. ToBytes writes the inherited
 * header, a count byte, then each code followed at once by its value, in that same order. The list
 * is recomputed on every read, so properties must not change between listing the codes and writing
 * their values. ECMPCyclicLinkDirectionalRequestBase.FromBytes reads this layout back for both
 * CREATE and SET.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;

namespace FenveZa.CommsServer
{
	/// <summary>
	/// Create request.
	/// </summary>
	public class ECMPCyclicLinkCreateRequest
		: ECMPCyclicLinkAttributeRequestBase
	{
		public ECMPCyclicLinkCreateRequest(int cyclicLinkNumber, T_CYCLIC_LINK_LINK_DIRECTION linkDirection)
			: base(cyclicLinkNumber, linkDirection)
		{
              
        }

		#region Special props

		/// <summary>
		/// Defines the request mode.
		/// </summary>
		public override T_CYCLIC_LINK_MODE Mode
		{
			get { return T_CYCLIC_LINK_MODE.CREATE; }
		}

		/// <summary>
		/// Returns a collection of attributes that are required for this request mode.
		/// </summary>
		public override Collection<T_CYCLIC_LINK_ATTRIBUTE> Attributes
		{
			get
			{
                // A fresh collection is built on every read, so adding to the returned list has no
                // effect on later reads or on ToBytes.
                Collection<T_CYCLIC_LINK_ATTRIBUTE> attribs = new Collection<T_CYCLIC_LINK_ATTRIBUTE>();
                attribs.Add(T_CYCLIC_LINK_ATTRIBUTE.TRANSPORT_ADDRESS); // always required
                // MAX_MAPPINGS and SAVEABLE are backed by obsolete properties and are listed only
                // when the inherited UseLegacyCommand flag is set.
                if (UseLegacyCommand)
                {
                    attribs.Add(T_CYCLIC_LINK_ATTRIBUTE.MAX_MAPPINGS);
				}

				// Only a transmitting link gets SAMPLE_PERIOD, and ToBytes throws if SamplePeriod
				// is null at that point; the cycle delay is listed only when it has a value.
				switch (LinkDirection)
				{
					case T_CYCLIC_LINK_LINK_DIRECTION.TRANSMITTING:
						attribs.Add(T_CYCLIC_LINK_ATTRIBUTE.SAMPLE_PERIOD);
						if (MotionEngineCycleDelay.HasValue)
							attribs.Add(T_CYCLIC_LINK_ATTRIBUTE.MOTION_ENGINE_CYCLE_DELAY);
						break;
				}

				// optional things
				if (MotionEngineCycleOffset.HasValue)
					attribs.Add(T_CYCLIC_LINK_ATTRIBUTE.MOTION_ENGINE_CYCLE_OFFSET);
				// Each mapping item adds MAPPING_ITEM, followed at once by MAPPING_NAME when the
				// item has a non-empty name. For example, items A (named), B (unnamed) and C
				// (named) give ITEM, NAME, ITEM, ITEM, NAME, and ToBytes relies on this order to
				// pair names with items.
				if (MappingItems != null)
				{
					foreach (ECMPCyclicLinkMappingItem item in MappingItems)
					{
						attribs.Add(T_CYCLIC_LINK_ATTRIBUTE.MAPPING_ITEM);
						if (!string.IsNullOrEmpty(item.Name))
						{
							attribs.Add(T_CYCLIC_LINK_ATTRIBUTE.MAPPING_NAME);
						}
					}
				}

                if (UseLegacyCommand)
                {
                    if (Saveable.HasValue)
                        attribs.Add(T_CYCLIC_LINK_ATTRIBUTE.SAVEABLE);
				}

				// The receive handlers are listed only for receiving links, so handlers set on a
				// transmitting link are not sent.
				if (LinkDirection == T_CYCLIC_LINK_LINK_DIRECTION.RECEIVING)
				{
					// optional receiving type attribs
					if (RxTimeoutHandler != null)
						attribs.Add(T_CYCLIC_LINK_ATTRIBUTE.RX_TIMEOUT_HANDLER);
					if (RxLateDataHandler != null)
						attribs.Add(T_CYCLIC_LINK_ATTRIBUTE.RX_LATE_DATA_HANDLER);
				}
                if (LinkStatus.HasValue)
					attribs.Add(T_CYCLIC_LINK_ATTRIBUTE.LINK_STATUS);
                if (LinkName != null)
                    attribs.Add(T_CYCLIC_LINK_ATTRIBUTE.LINK_NAME);
                if (LinkTag.HasValue)
					attribs.Add(T_CYCLIC_LINK_ATTRIBUTE.TAG);

				return attribs;
			}
			// The list is always derived from the properties, so assigning it throws.
			protected set { throw new InvalidOperationException(); }
		}

		#endregion

		#region Special attributes

		public uint? MotionEngineCycleOffset { get; set; }
		public ECMPCyclicLinkRxTimeout RxTimeoutHandler { get; set; }
		public ECMPCyclicLinkRxLateData RxLateDataHandler { get; set; }
		public IPAddress TransportAddress { get; set; }
		[System.Obsolete("This attribute is obsolete and should not be used.")]
		public int MaxMappings { get; set; }
		public IEnumerable<ECMPCyclicLinkMappingItem> MappingItems { get; set; }
		[System.Obsolete("This attribute is obsolete and should not be used.")]
		public Boolean? Saveable { get; set; }
		public Time64? SamplePeriod { get; set; }
		public Time64? MotionEngineCycleDelay { get; set; }
		public uint? LinkStatus { get; set; }
		public string LinkName { get; set; }
		public uint? LinkTag { get; set; }

		#endregion

        #region Serialization

        /// <summary>
        /// Values are written in the order Attributes returns the codes, each code byte followed at
        /// once by its payload; a required property found null throws NullReferenceException naming
        /// that property.
        /// </summary>
        internal override byte[] ToBytes()
		{
			List<byte> data = new List<byte>();
			data.AddRange(base.ToBytes());

			//embedded attributes
			Collection<T_CYCLIC_LINK_ATTRIBUTE> attribs = Attributes;

			// The count is cast to a byte, so only its low 8 bits are kept: 256 attributes would
			// be written as 0.
			data.Add((byte)attribs.Count);

			// Two independent enumerators walk MappingItems. mit advances once per MAPPING_ITEM,
			// while mnit scans ahead to the next named item for each MAPPING_NAME, so the Nth name
			// code gets the Nth named item.
			IEnumerator<ECMPCyclicLinkMappingItem> mit = null;

            if (MappingItems != null)
                mit = MappingItems.GetEnumerator();

			IEnumerator<ECMPCyclicLinkMappingItem> mnit = null;
			if (MappingItems != null)
				mnit = MappingItems.GetEnumerator();

			foreach (T_CYCLIC_LINK_ATTRIBUTE attrib in attribs)
			{
				data.Add((byte)attrib);
				switch (attrib)
				{
					case T_CYCLIC_LINK_ATTRIBUTE.MOTION_ENGINE_CYCLE_OFFSET:
						{
							if (!MotionEngineCycleOffset.HasValue)
								throw new NullReferenceException("MotionEngineCycleOffset");

							// The unsigned value is cast to Int32, which keeps its bit pattern
							// (values above Int32.MaxValue become negative). It then goes through
							// ByteManipulators.SwapByteOrder before BitConverter.GetBytes, whose
							// byte order follows the host. FromBytes reads this field back as a
							// big-endian 32-bit value.
							foreach (byte b in BitConverter.GetBytes(ByteManipulators.SwapByteOrder((Int32)MotionEngineCycleOffset.Value)))
								data.Add(b);
							break;
						}
					case T_CYCLIC_LINK_ATTRIBUTE.SAMPLE_PERIOD:
						{
							if (!SamplePeriod.HasValue)
								throw new NullReferenceException("SamplePeriod");

							foreach (byte b in SamplePeriod.Value.ToBytes())
								data.Add(b);
							break;
						}
					case T_CYCLIC_LINK_ATTRIBUTE.MOTION_ENGINE_CYCLE_DELAY:
						{
							if (!MotionEngineCycleDelay.HasValue)
								throw new NullReferenceException("MotionEngineCycleDelay");

							foreach (byte b in MotionEngineCycleDelay.Value.ToBytes())
								data.Add(b);

							break;
						}
					case T_CYCLIC_LINK_ATTRIBUTE.RX_TIMEOUT_HANDLER:
						{
							if (RxTimeoutHandler == null)
								throw new NullReferenceException("RxTimeoutHandler");

							foreach (byte b in RxTimeoutHandler.ToBytes())
								data.Add(b);
							break;
						}
					case T_CYCLIC_LINK_ATTRIBUTE.RX_LATE_DATA_HANDLER:
						{
							if (RxLateDataHandler == null)
								throw new NullReferenceException("RxLateDataHandler");

							foreach (byte b in RxLateDataHandler.ToBytes())
								data.Add(b);
							break;
						}
					case T_CYCLIC_LINK_ATTRIBUTE.TRANSPORT_ADDRESS:
						{
							if (TransportAddress == null)
								throw new NullReferenceException("TransportAddress");

							// A zero byte precedes the address bytes, which number 4 for IPv4 and
							// 16 for IPv6; FromBytes skips that leading byte and then reads
							// exactly 4.
							data.Add(0);
							foreach (byte b in TransportAddress.GetAddressBytes())
								data.Add(b);

							break;
						}
					case T_CYCLIC_LINK_ATTRIBUTE.MAX_MAPPINGS:
						{
							// The obsolete MaxMappings is written as its low byte only, so 300
							// becomes 44.
							data.Add((byte)MaxMappings);
							break;
						}
					case T_CYCLIC_LINK_ATTRIBUTE.MAPPING_ITEM:
						{
							// Throws if more MAPPING_ITEM codes appear than MappingItems yields.
							if (mit == null || !mit.MoveNext())
								throw new NullReferenceException("MappingItems");

							data.AddRange(mit.Current.ToBytes());
							break;
						}
					case T_CYCLIC_LINK_ATTRIBUTE.MAPPING_NAME:
						{
							if (mnit == null)
								throw new NullReferenceException("MappingNames");

							bool added = false;
							while (mnit.MoveNext())
							{
                                string Name = mnit.Current.Name;
                                if (!string.IsNullOrEmpty(Name)) { 
									// The process image offset is written as one byte, and
									// FromBytes uses it to attach the name to the mapping item
									// with the same offset.
									data.Add((byte)mnit.Current.ProcessImageOffset);
									data.AddRange(Internal.ByteConverter.GetBytes(Name, 32));
                                    added = true;
                                    break;
                                }
                            }
							// When no further named item exists, 33 zero bytes keep the payload
							// width: one byte for the offset plus the 32 passed as the name width.
							if (!added) // add a blank
                                data.AddRange(new byte[33]);
                            break;
						}
					case T_CYCLIC_LINK_ATTRIBUTE.SAVEABLE:
						{
							if (!Saveable.HasValue)
								throw new NullReferenceException("Saveable");

							// FromBytes skips this byte without keeping its value.
							data.Add(Saveable.Value ? (byte)1 : (byte)0);
							break;
						}
					case T_CYCLIC_LINK_ATTRIBUTE.LINK_STATUS:
						{
							// LinkStatus and LinkTag are listed only when they have values, so
							// .Value does not throw for codes that come from Attributes.
							data.AddRange(Internal.ByteConverter.GetBytes(LinkStatus.Value));
							break;
						}
                    case T_CYCLIC_LINK_ATTRIBUTE.LINK_NAME:
						{
								// LinkName is passed with a width of 32, the same width used for
								// mapping names.
								data.AddRange(Internal.ByteConverter.GetBytes(LinkName, 32));
                            break;
						}
                    case T_CYCLIC_LINK_ATTRIBUTE.TAG:
                        {
                            data.AddRange(Internal.ByteConverter.GetBytes(LinkTag.Value));
                            break;
                        }
                    default:
						// Every code Attributes can produce has a case above, so this fires only
						// if the getter gains a code without a matching case.
						throw new ArgumentOutOfRangeException("Unexpected attribute: " + attrib.ToString());
				}
			}

			return data.ToArray();
		}
		#endregion
	}
}
