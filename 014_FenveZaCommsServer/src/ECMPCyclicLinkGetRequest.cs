/*
 * Builds GET requests that name the cyclic link attributes to read. They are serialised as the
 * inherited header, a count byte and one code byte per attribute, with no values.
 * ECMPCyclicLinkGetRequest either takes a list from the caller or builds and caches a default
 * list, chosen by link direction, the first time Attributes is read.
 * ECMPCyclicLinkGetLinkStateRequest asks only for STATE using the same layout, and FromBytes
 * decodes such bytes as an ECMPCyclicLinkGetRequest.
 */
using System;
using System.Collections.ObjectModel;

namespace FenveZa.CommsServer
{
	/// <summary>
	/// Get request.
	/// </summary>
	public class ECMPCyclicLinkGetRequest
		: ECMPCyclicLinkAttributeRequestBase
	{
		/// <summary>
		/// Stays null until a list is supplied or the default is built. Once set, Attributes
		/// returns this same collection, so changes made to it show up in later ToBytes calls.
		/// </summary>
		protected Collection<T_CYCLIC_LINK_ATTRIBUTE> _attributes;

		/// <summary>
		/// Initialises an instance of the ECMPCyclicLinkGetRequest class.
		/// </summary>
		public ECMPCyclicLinkGetRequest(int cyclicLinkNumber, T_CYCLIC_LINK_LINK_DIRECTION linkDirection)
			: base(cyclicLinkNumber, linkDirection)
		{
		}

		/// <summary>
		/// Initialises an instance of the ECMPCyclicLinkGetRequest class.
		/// </summary>
		public ECMPCyclicLinkGetRequest(int cyclicLinkNumber, T_CYCLIC_LINK_LINK_DIRECTION linkDirection, Collection<T_CYCLIC_LINK_ATTRIBUTE> attributes)
			: base(cyclicLinkNumber, linkDirection)
		{
			// Passing null is rejected; the two-argument constructor gives the default list
			// instead.
			if (attributes == null)
			{
				throw new ArgumentNullException("attributes");
			}
			_attributes = attributes;
		}

		#region Special props

		/// <summary>
		/// Defines the request mode.
		/// </summary>
		public override T_CYCLIC_LINK_MODE Mode
		{
			get
			{
				return T_CYCLIC_LINK_MODE.GET;
			}
		}

		/// <summary>
		/// Returns a collection of attributes that are required for this request mode.
		/// </summary>
		public override Collection<T_CYCLIC_LINK_ATTRIBUTE> Attributes
		{
			get
			{
                if (_attributes != null)
                {
                    // if the attributes have been previously set, return them
                    return _attributes;
                }

                // Setup default attributes
                _attributes = new Collection<T_CYCLIC_LINK_ATTRIBUTE>
                { 
                    T_CYCLIC_LINK_ATTRIBUTE.STATE,
                    T_CYCLIC_LINK_ATTRIBUTE.LINK_DIRECTION, 
                    T_CYCLIC_LINK_ATTRIBUTE.SYNCHRONISED,
                    T_CYCLIC_LINK_ATTRIBUTE.MOTION_ENGINE_CYCLE_OFFSET,
                    T_CYCLIC_LINK_ATTRIBUTE.TRANSPORT_ADDRESS,
                    T_CYCLIC_LINK_ATTRIBUTE.NUMBER_OF_MAPPINGS
                };
					
				// Receiving links add the two handler codes, and transmitting links add sample
				// period, cycle delay and data change, so the default list holds 8 or 9 codes; any
				// other direction throws.
				switch (LinkDirection)
				{
					case T_CYCLIC_LINK_LINK_DIRECTION.RECEIVING:
						_attributes.Add(T_CYCLIC_LINK_ATTRIBUTE.RX_TIMEOUT_HANDLER);
						_attributes.Add(T_CYCLIC_LINK_ATTRIBUTE.RX_LATE_DATA_HANDLER);
						break;
					case T_CYCLIC_LINK_LINK_DIRECTION.TRANSMITTING:
						_attributes.Add(T_CYCLIC_LINK_ATTRIBUTE.SAMPLE_PERIOD);
						_attributes.Add(T_CYCLIC_LINK_ATTRIBUTE.MOTION_ENGINE_CYCLE_DELAY);
						_attributes.Add(T_CYCLIC_LINK_ATTRIBUTE.DATA_CHANGE);
						break;
					default:
						throw new InvalidOperationException("LinkDirection is not valid");
				}
				return _attributes;
			}
			protected set { _attributes = value; }
		}
		#endregion

		#region Serialization

		internal override byte[] ToBytes()
		{
			System.Collections.Generic.List<byte> data = new System.Collections.Generic.List<byte>();
			data.AddRange(base.ToBytes());

			// Attributes is read twice here, but the cached list makes both reads agree. The count
			// is cast to a byte, so only its low 8 bits are kept.
			data.Add((byte)Attributes.Count);
			foreach (T_CYCLIC_LINK_ATTRIBUTE attribute in Attributes)
			{
				data.Add((byte)attribute);
			}
			return data.ToArray();
		}
		#endregion
	}
	/// <summary>
	/// Get state request.
	/// </summary>
	public sealed class ECMPCyclicLinkGetLinkStateRequest
		: ECMPCyclicLinkAttributeRequestBase
	{
		public ECMPCyclicLinkGetLinkStateRequest(int cyclicLinkNumber, T_CYCLIC_LINK_LINK_DIRECTION linkDirection)
			: base(cyclicLinkNumber, linkDirection)
		{
			// Assigns the list through the protected Attributes setter and adds STATE, so the
			// request asks for that one attribute.
			Attributes = new Collection<T_CYCLIC_LINK_ATTRIBUTE>();
			Attributes.Add(T_CYCLIC_LINK_ATTRIBUTE.STATE);
		}

		#region Special props

		/// <summary>
		/// Defines the request mode.
		/// </summary>
		public override T_CYCLIC_LINK_MODE Mode
		{
			get { return T_CYCLIC_LINK_MODE.GET; }
		}



		#endregion

		#region Serialization

		internal override byte[] ToBytes()
		{
			System.Collections.Generic.List<byte> data = new System.Collections.Generic.List<byte>();
			data.AddRange(base.ToBytes());

			data.Add((byte)Attributes.Count);
			foreach (T_CYCLIC_LINK_ATTRIBUTE attribute in Attributes)
			{
				data.Add((byte)attribute);
			}
			return data.ToArray();
		}
		#endregion
	}
}
