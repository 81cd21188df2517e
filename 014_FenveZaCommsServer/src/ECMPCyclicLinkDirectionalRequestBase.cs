/*
 * Holds the link direction shared by cyclic link requests and handles the part of the wire format
 * that follows the inherited header. ToBytes appends a two-byte link number, unless the inherited
 * UseLegacyCommand flag is set, then a direction byte, and subclasses append their own fields
 * after calling it. The static FromBytes does the reverse for a given mode: it reads from a byte
 * array at a position passed by reference and moves that position past every byte it consumes, so
 * a caller can keep parsing afterwards. It builds the matching request subclass and, for CREATE
 * and SET, decodes the attribute list those requests write.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Text;

namespace FenveZa.CommsServer
{
	/// <summary>
	/// Base for all cyclic link requests which require link number and direction.
	/// </summary>
	public abstract class ECMPCyclicLinkDirectionalRequestBase
		: ECMPCyclicLinkRequestBase
	{
		/// <summary>
		/// Initialises a new instance of the ECMPCyclicLinkDirectionalRequestBase class.
		/// </summary>
		protected ECMPCyclicLinkDirectionalRequestBase(int cyclicLinkNumber, T_CYCLIC_LINK_LINK_DIRECTION linkDirection)
			: base(cyclicLinkNumber)
		{
			// The direction is fixed at construction, because the setter is private.
			LinkDirection = linkDirection;
		}

		/// <summary>
		/// Serialises the request into an array of bytes.
		/// </summary>
		internal override byte[] ToBytes()
		{
			// Starts from the bytes of the inherited ToBytes, so the link number and direction
			// always follow the inherited header.
			List<byte> data = new List<byte>(base.ToBytes());
			// In the legacy form the link number is left out, and only the direction byte follows
			// the header.
			if (!UseLegacyCommand)
			{
				data.AddRange(Internal.ByteConverter.GetBytes((UInt16)CyclicLinkNumber));
			}
			data.Add((byte)LinkDirection);
			return data.ToArray();
		}
		/// <summary>
		/// On entry, from points at the link number; on return it points just past the last byte
		/// used. Returns null for a mode with no case.
		/// </summary>
		internal static ECMPCyclicLinkDirectionalRequestBase FromBytes(T_CYCLIC_LINK_MODE mode, Byte[] b, ref int from)
		{
			// The link number is always read as two bytes, most significant first: 0x01 then 0x02
			// gives 256 + 2 = 258.
			Int32 cyclicLinkNumber = (b[from++] << 8) + b[from++];
			T_CYCLIC_LINK_LINK_DIRECTION linkDirection = (T_CYCLIC_LINK_LINK_DIRECTION)b[from++];

			switch (mode)
			{
				// DELETE, EDIT, EXIST and FINALISE carry no fields beyond the link number and
				// direction.
				case T_CYCLIC_LINK_MODE.DELETE:
					{
						return new ECMPCyclicLinkDeleteRequest(cyclicLinkNumber, linkDirection);
					}
				case T_CYCLIC_LINK_MODE.EDIT:
					{
						return new ECMPCyclicLinkEditRequest(cyclicLinkNumber, linkDirection);
					}
				case T_CYCLIC_LINK_MODE.EXIST:
					{
						return new ECMPCyclicLinkExistRequest(cyclicLinkNumber, linkDirection);
					}
				case T_CYCLIC_LINK_MODE.FINALISE:
					{
						return new ECMPCyclicLinkFinaliseRequest(cyclicLinkNumber, linkDirection);
					}
				case T_CYCLIC_LINK_MODE.GET_MAPPINGS:
					{
						// Object initializers run in the order written, so MaxMappings takes the
						// first byte and StartOffset the second, matching the order GetMappings
						// writes them.
						return new ECMPCyclicLinkGetMappingsRequest(cyclicLinkNumber, linkDirection)
						{
							MaxMappings = b[from++],
							StartOffset = b[from++]
						};
					}
				case T_CYCLIC_LINK_MODE.GET:
					{
						Collection<T_CYCLIC_LINK_ATTRIBUTE> attribs = new Collection<T_CYCLIC_LINK_ATTRIBUTE>();
						// GET carries a count byte followed by that many one-byte attribute codes
						// and no values.
						byte attribCount = b[from++];
						for (int i = 0; i < attribCount; i++)
						{
							attribs.Add((T_CYCLIC_LINK_ATTRIBUTE)b[from++]);
						}

						return new ECMPCyclicLinkGetRequest(cyclicLinkNumber, linkDirection, attribs);
					}
				case T_CYCLIC_LINK_MODE.CREATE:
				case T_CYCLIC_LINK_MODE.SET:
					{
						// we can "set" and "create" using the same attribs!
						// use the mode to determine if it's SET or CREATE

						UInt32? motionEngineCycleOffset = null;
						ECMPCyclicLinkRxTimeout rxTimeout = null;
						ECMPCyclicLinkRxLateData lateData = null;
						IPAddress ipAddress = null;
						List<ECMPCyclicLinkMappingItem> mapping = null;
						Time64? samplePeriod = null;
						Time64? motionEngineCycleDelay = null;
						Boolean? dataChange = null;
						UInt32? linkStatus = null;
						UInt32? linkTag = null;
						string linkName = null;
						Dictionary<T_CYCLIC_LINK_ATTRIBUTE, UInt32> statusCounters = null;
						UInt32? globalLinkStatus = null;
						byte? resetLinkStatusCounters = null;
						// Each of the parameterCount entries is a one-byte code followed by a
						// payload whose length depends on the code, and from advances by that
						// length in each case.
						byte parameterCount = b[from++];

						for (int i = 0; i < parameterCount; i++)
						{
							T_CYCLIC_LINK_ATTRIBUTE attrib = (T_CYCLIC_LINK_ATTRIBUTE)b[from++];
							switch (attrib)
							{
								// These read-only attributes carry no payload here, so only their
								// code byte is consumed. A code not listed anywhere in this switch
								// also consumes nothing, and the next byte is then read as a code.
								case T_CYCLIC_LINK_ATTRIBUTE.STATE:
								case T_CYCLIC_LINK_ATTRIBUTE.LINK_DIRECTION:
								case T_CYCLIC_LINK_ATTRIBUTE.SYNCHRONISED:
								case T_CYCLIC_LINK_ATTRIBUTE.MAX_MAPPINGS:
								case T_CYCLIC_LINK_ATTRIBUTE.NUMBER_OF_MAPPINGS:
								case T_CYCLIC_LINK_ATTRIBUTE.MAX_RX_LINKS:
								case T_CYCLIC_LINK_ATTRIBUTE.MAX_TX_LINKS:
								case T_CYCLIC_LINK_ATTRIBUTE.MAX_MAPPINGS_PER_LINK:
								case T_CYCLIC_LINK_ATTRIBUTE.MAX_SYNC_RX_LINKS:
								case T_CYCLIC_LINK_ATTRIBUTE.MAX_SYNC_TX_LINKS:
								case T_CYCLIC_LINK_ATTRIBUTE.MAX_MAPPINGS_PER_SYNC_LINK:
								case T_CYCLIC_LINK_ATTRIBUTE.PROCESS_AT_QUEUE_DEPTH:
								case T_CYCLIC_LINK_ATTRIBUTE.MEC_PERIOD:
									{
										break;
									}
								case T_CYCLIC_LINK_ATTRIBUTE.MOTION_ENGINE_CYCLE_OFFSET:
									{
										motionEngineCycleOffset = ByteManipulators.FromBigEndianBytesUINT32(b, ref from);
										break;
									}
								case T_CYCLIC_LINK_ATTRIBUTE.SAMPLE_PERIOD:
									{
										// A Time64 value takes 8 bytes; this FromBytes overload
										// does not advance from, so it is moved on by hand.
										samplePeriod = Time64.FromBytes(b, from);
										from += 8;
										break;
									}
								case T_CYCLIC_LINK_ATTRIBUTE.MOTION_ENGINE_CYCLE_DELAY:
									{
										motionEngineCycleDelay = Time64.FromBytes(b, from);
										from += 8;
										break;
									}
								case T_CYCLIC_LINK_ATTRIBUTE.DATA_CHANGE:
									{
										// Any nonzero byte decodes as true.
										dataChange = Convert.ToBoolean(b[from++]);
										break;
									}
								case T_CYCLIC_LINK_ATTRIBUTE.RX_TIMEOUT_HANDLER:
									{
										// The handler constructors read their own fields and
										// advance from themselves.
										rxTimeout = new ECMPCyclicLinkRxTimeout(b, ref from);
										break;
									}
								case T_CYCLIC_LINK_ATTRIBUTE.RX_LATE_DATA_HANDLER:
									{
										lateData = new ECMPCyclicLinkRxLateData(b, ref from);
										break;
									}
								case T_CYCLIC_LINK_ATTRIBUTE.TRANSPORT_ADDRESS:
									{
										// Skips the leading byte that CreateRequest.ToBytes writes
										// as zero, then reads four address bytes, so only IPv4
										// addresses are decoded.
										from += 1;
										ipAddress = new IPAddress(new byte[4] { b[from], b[from + 1], b[from + 2], b[from + 3] });
										from += 4;
										break;
									}
								case T_CYCLIC_LINK_ATTRIBUTE.MAPPING_ITEM:
									{
										// Repeated MAPPING_ITEM entries build up a list in arrival
										// order.
										if (mapping == null)
											mapping = new List<ECMPCyclicLinkMappingItem>();

										mapping.Add(new ECMPCyclicLinkMappingItem(b, ref from));
										break;
									}
								case T_CYCLIC_LINK_ATTRIBUTE.MAPPING_NAME:
									{
										// The name is attached to every already-decoded mapping
										// item with the same process image offset. If it arrives
										// before any item with that offset, it is dropped.
										int processImageOffset = b[from++];
										string name = ByteManipulators.FromBigEndianBytesSTRING(b, ref from);
										if (mapping != null)
										{
											foreach (ECMPCyclicLinkMappingItem item in mapping)
											{
												if (item.ProcessImageOffset == processImageOffset)
												{
													item.Name = name;
												}
											}
										}
										break;
									}
								case T_CYCLIC_LINK_ATTRIBUTE.SAVEABLE:
									{
										// The saveable byte is skipped and its value is not kept.
										from += 1;
										break;
									}
								case T_CYCLIC_LINK_ATTRIBUTE.LINK_STATUS:
									{
										linkStatus = ByteManipulators.FromBigEndianBytesUINT32(b, ref from);
										break;
									}
								case T_CYCLIC_LINK_ATTRIBUTE.TAG:
									{
										linkTag = ByteManipulators.FromBigEndianBytesUINT32(b, ref from);
										break;
									}
								case T_CYCLIC_LINK_ATTRIBUTE.LINK_NAME:
									{
                                        linkName = ByteManipulators.FromBigEndianBytesSTRING(b, ref from);
										break;
									}

								case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_1:
								case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_2:
								case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_3:
								case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_4:
								case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_5:
								case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_6:
								case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_7:
								case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_8:
								case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_9:
								case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_10:
								case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_11:
								case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_12:
								case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_13:
								case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_14:
								case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_15:
								case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_16:
								case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_17:
								case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_18:
								case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_19:
								case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_20:
								case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_21:
								case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_22:
								case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_23:
								case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_24:
								case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_25:
								case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_26:
								case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_27:
								case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_28:
								case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_29:
								case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_30:
								case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_31:
									{
										// Each status counter is read as 16 bits and widened to
										// 32. A repeated counter code overwrites the earlier
										// value, so the last one wins.
										UInt32 statusCounter = ByteManipulators.FromBigEndianBytesUINT16(b, ref from);
										if (statusCounters == null)
										{
											statusCounters = new Dictionary<T_CYCLIC_LINK_ATTRIBUTE, uint>();
										}

										if (statusCounters.ContainsKey(attrib))
											statusCounters[attrib] = statusCounter;
										else
											statusCounters.Add(attrib, statusCounter);

										break;
									}
								case T_CYCLIC_LINK_ATTRIBUTE.GLOBAL_LINK_STATUS:
									{
										globalLinkStatus = ByteManipulators.FromBigEndianBytesUINT32(b, ref from);
										break;
									}
								case T_CYCLIC_LINK_ATTRIBUTE.RESET_LINK_STATUS_COUNTERS:
									{
										resetLinkStatusCounters = b[from++];
										break;
									}
							}
						}

						// now choose which command to issue
						switch (mode)
						{
							// The same decoded values feed either type. CREATE takes the name and
							// tag but not DATA_CHANGE, the status counters, the global status or
							// the reset byte; SET takes those but not the name and tag.
							case T_CYCLIC_LINK_MODE.CREATE:
								{
									ECMPCyclicLinkCreateRequest request = new ECMPCyclicLinkCreateRequest(cyclicLinkNumber, linkDirection)
									{
										LinkName = linkName,
										LinkStatus = linkStatus,
										LinkTag = linkTag,
										MappingItems = mapping,
										MotionEngineCycleDelay = motionEngineCycleDelay,
										MotionEngineCycleOffset = motionEngineCycleOffset,
										RxLateDataHandler = lateData,
										RxTimeoutHandler = rxTimeout,
										SamplePeriod = samplePeriod,
										TransportAddress = ipAddress
									};
									return request;
								}
							case T_CYCLIC_LINK_MODE.SET:
								{
									ECMPCyclicLinkSetRequest request = new ECMPCyclicLinkSetRequest(cyclicLinkNumber, linkDirection)
									{
										LinkStatus = linkStatus,
										MappingItems = mapping,
										MotionEngineCycleDelay = motionEngineCycleDelay,
										MotionEngineCycleOffset = motionEngineCycleOffset,
										RxLateDataHandler = lateData,
										RxTimeoutHandler = rxTimeout,
										SamplePeriod = samplePeriod,
										TransportAddress = ipAddress,
										DataChange = dataChange,
										StatusCounters = statusCounters,
										GlobalLinkStatus = globalLinkStatus,
										ResetLinkStatusCounters = resetLinkStatusCounters
									};
									return request;
								}
						}
						break;
					}
			}
			// Reached for modes with no case above.
			return null;
		}

		#region Special props

		/// <summary>
		/// The link direction requested.
		/// </summary>
		public T_CYCLIC_LINK_LINK_DIRECTION LinkDirection { get; private set; }
		#endregion
	}
}
