using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FenveZa.Common;
using FenveZa.Connection;
using FenveZa.CommsServer.Internal;

namespace FenveZa.CommsServer
{
	/// <summary>
	/// Small machine format communications user implementation.
	/// </summary>
	public sealed class SmlCommsUser : ICommsUser
	{
		/// <summary>
		/// Version of the SML format to be generated / accepted.
		/// </summary>
		public const byte SmlVersion = 0x00;

		/// <summary>
		/// The top three bytes are the format magic; the low byte carries the version and must be
		/// masked off before comparing.
		/// </summary>
		const uint SmlHeaderId = 0x534D4C00;
		const uint SmlHeaderIdVersionMask = 0xFF;
		// Mask for the version field of the header ID

		/// <summary>
		/// Maximum section count.
		/// </summary>
		public const int MaximumSectionCount = 0x32;

		/// <summary>
		/// Maximum requests section count.
		/// </summary>
		public const int MaximumRequestsPerSection = 0x32;

		/// <summary>
		/// Header is 4 bytes of ID/version plus 4 bytes of CRC, so the section count starts at byte
		/// 8.
		/// </summary>
		const int SectionCountOffset = 0x8;

		/// <summary>
		/// Section data is padded to a multiple of 4 bytes before the CRC is taken, so the CRC
		/// covers the padding too.
		/// </summary>
		const int PadToBoundary = 4;

		/// <summary>
		/// CRC of the SML data.
		/// </summary>
		public uint DataCrc { get; private set; }

		/// <summary>
		/// Sections in request order; ProcessResponse matches response sections to these by index.
		/// </summary>
		readonly List<SmlSection> _sections = new List<SmlSection>();

		Stream _smlStream = null;

		SmlSection _currentSmlSection = null;

		/// <summary>
		/// ECMP engine used to generate request messages and examine responses.
		/// </summary>
		ECMPTxRxLayer _ecmpEngine = null;

		CommsAddress _commsAddress = null;

		/// <summary>
		/// Controls CRC mismatch handling and detection.
		/// </summary>
		/// <remarks>
		/// If set, then CRC mismatches are not rejected.
		/// </remarks>
		const string OptionSmlIgnoreCrcMismatch = "SmlIgnoreCrcMismatch";

		/// <summary>
		/// Maximum number of bytes which can be set to an SML packet.
		/// </summary>
		/// <remarks>
		/// This setting is not used in SML generation - it is intended for use by external tools which pack multiple
		/// sections into a packet.
		/// </remarks>
		public int MaxTransmitBufferSizeBytes { get; set; }

		/// <summary>
		/// Get / set the target protocol used for transmitting requests.
		/// </summary>
		public Protocol TheProtocol { get; private set; }

		/// <summary>
		/// Constructor.
		/// </summary>
		public SmlCommsUser()
		{
			// Requests are tagged with the intercept address unless a caller sets CommsAddress
			// before queuing.
			_commsAddress = CommsAddress.InterceptAddress;
		}

		/// <summary>
		/// Start comms.
		/// </summary>
		public T_STATUS Go()
		{
			// A non-null engine means a session is already running; a second Go must not wipe its
			// sections.
			if (_ecmpEngine != null) return T_STATUS.FAILED;

			_sections.Clear();
			_smlStream = null;
			_currentSmlSection = null;

			return InternalGo();
		}

		/// <summary>
		/// Start recording requests to a output stream.
		/// </summary>
		/// <param name="s">Output stream.</param>
		/// <returns>OK or error.</returns>
		public T_STATUS Go(Stream s)
		{
			if (_ecmpEngine != null) return T_STATUS.FAILED;

			// A read-only stream would only fail later in Stop, so it is rejected before any state
			// is reset.
			if ((s == null) || !s.CanWrite) return T_STATUS.FAILED;

			_sections.Clear();
			_currentSmlSection = null;

			_smlStream = s;

			return InternalGo();
		}

		/// <summary>
		/// Start SML communications.
		/// </summary>
		/// <param name="protocol">Target protocol port for transmitting requests.</param>
		/// <returns>OK or error.</returns>
		public T_STATUS Go(Protocol protocol)
		{
			if (_ecmpEngine != null) return T_STATUS.FAILED;

			_sections.Clear();
			_smlStream = null;
			_currentSmlSection = null;

			TheProtocol = protocol;

			return InternalGo();
		}

		/// <summary>
		/// Stop serialisation.
		/// </summary>
		public void Stop()
		{
			if (_ecmpEngine == null) return;

			if (_smlStream != null)
			{
				uint crc;
				// The CRC is also stored in DataCrc by WriteSml, so the out value is not needed
				// here.
				WriteSml(_smlStream, out crc);
			}

			// Clearing the engine ends the session; the sections stay so they can still be written
			// or matched to responses.
			_ecmpEngine = null;
		}

		/// <summary>
		/// CommsAddress to use when serialising / deserialising requests / responses.
		/// </summary>
		public CommsAddress CommsAddress
		{
			get
			{
				return _commsAddress;
			}
			set
			{
				_commsAddress = value;
			}
		}

		public IEnumerable<SmlSection> Sections
		{
			get
			{
				return _sections;
			}
		}

		/// <summary>
		/// True while comms are active.
		/// </summary>
		public bool IsActive
		{
			get
			{
				return _ecmpEngine != null;
			}
		}

		/// <summary>
		/// Write the SML requests currently stored to a stream.
		/// </summary>
		/// <param name="outputStream">Output stream.</param>
		/// <param name="crc">Calculated CRC.</param>
		/// <returns>OK if successful.</returns>
		public T_STATUS WriteSml(Stream outputStream, out uint crc)
		{
			crc = 0;
			if ((outputStream == null) || !outputStream.CanWrite) return T_STATUS.FAILED;

			// Generate sections, header, and CRC. Output to file.
			var m = new ByteArrayMerger();

			//
			// Section offsets
			// We can't calculate the offsets until we know all of the section lengths, so we cheat a bit, and leave
			// a padding/scratch space at the start of the buffer (we add it here as we don't know the total section count
			// when beginning the buffer).
			//

			// Two bytes to specify section count, plus spaces for all of the offsets.
			byte[] offsetsBytes = new byte[2 + (4 * _sections.Count)];
			// idx starts at 0 so the section count fills bytes 0-1 and the offsets follow from
			// byte 2.
			int idx = 0;

			// Record the offset count in the first two bytes.
			ByteManipulators.ToBigEndianBytesUINT16(offsetsBytes, ref idx, (ushort)_sections.Count);
			// The merger takes the array before its offsets are filled in; this works only if Add
			// keeps the same array rather than a copy, since the offsets are written into it
			// inside the loop.
			m.Add(offsetsBytes);

			//
			// Sections data.
			//

			uint offset = 0;

			// Now add the sections.
			foreach (var s in _sections)
			{
				//
				// Update the scratch space offsets.
				//
				ByteManipulators.ToBigEndianBytesUINT32(offsetsBytes, ref idx, offset);

				// This needs an active engine; after Stop the engine is null, so WriteSml should
				// be called before Stop or through it.
				var sectionBytes = s.ToBytes(_ecmpEngine);
				// Offsets are relative to the end of the offset table. With sections of 10 and 24
				// bytes the offsets are 0 and 10.
				offset += (uint)sectionBytes.Length;

				m.Add(sectionBytes);
			}

			m.AddPadding(PadToBoundary);

			//
			// Gather and create the CRC.
			// Skip the CRC bytes in calculating the message CRC.
			// Prepend the header.
			//
			byte[] sectionsBytes = m.Bytes;
			// Eight bytes: ID/version, then the CRC. Both are written big-endian.
			byte[] headerBytes = new byte[8];
			idx = 0;
			ByteManipulators.ToBigEndianBytesUINT32(headerBytes, ref idx, SmlHeaderId);

			// The CRC covers only the body after the header, matching the check in
			// ValidateSmlHeader, which starts at byte 8.
			crc = CRC32.Calculate(sectionsBytes, sectionsBytes.Length, CRC32.T_CRC_DIRECTION.FORWARD_INCREMENT);

			ByteManipulators.ToBigEndianBytesUINT32(headerBytes, ref idx, crc);
			DataCrc = crc;

			outputStream.Write(headerBytes, 0, headerBytes.Length);
			outputStream.Write(sectionsBytes, 0, sectionsBytes.Length);

			return T_STATUS.OK;
		}

		/// <summary>
		/// Create a new section to be filled in with more comms requests.
		/// </summary>
		public T_STATUS NewSection()
		{
			// Sections can only be added during a session, up to MaximumSectionCount (50).
			if ((_ecmpEngine == null) || (_sections.Count >= MaximumSectionCount)) return T_STATUS.FAILED;

			_currentSmlSection = new SmlSection();
			_sections.Add(_currentSmlSection);

			return T_STATUS.OK;
		}

		/// <summary>
		/// Get responses from received SML packet.
		/// </summary>
		/// <param name="responseBytes">Bytes received in response to request SML.</param>
		/// <param name="responses">Responses from sections in the SML.</param>
		/// <remarks>
		/// The response arrays will be the same length as the request array sent to the SML Comms User,
		/// and will match the request index.  Where the request failed for a section, that section will be
		/// represented by null.  One reason for a request failing is user permissions, as the section
		/// is not transmitted in this case.
		/// </remarks>
		/// <returns>SML processing result.  Successful processing will return OK.</returns>
		public SmlProcessingResult ProcessResponse(byte[] responseBytes, out List<SmlSectionResponse> responses)
		{
			var res = SmlProcessingResult.Ok;

			// Without an active session a temporary engine is used, so responses can be parsed
			// after Stop.
			var ecmp = _ecmpEngine ?? new ECMPTxRxLayer();
			responses = new List<SmlSectionResponse>();

			uint responseCrc;
			SmlProcessingResult validateResult = ValidateSmlHeader(responseBytes, out responseCrc);
			if (validateResult != SmlProcessingResult.Ok) return validateResult;
			int responseOffsetIdx = SectionCountOffset;

			// Read section count and verify against outgoing request list.
			ushort rspSectionCount;
			ByteManipulators.FromBigEndianBytesUINT16(responseBytes, ref responseOffsetIdx, out rspSectionCount);
			int reqSectionCount = _sections.Count;
			// With no recorded requests any section count is accepted. A mismatch is only reported
			// and parsing continues, so earlier sections still decode.
			if ((reqSectionCount > 0) && (rspSectionCount != reqSectionCount))
			{
				res = SmlProcessingResult.SectionCountMismatch;
			}

			// Work out where in the response array the IR results start.
			uint irBlocksStart = (uint)responseOffsetIdx + (uint)(rspSectionCount * 4);
			if (irBlocksStart > responseBytes.Length) return SmlProcessingResult.FailedUnrecognisedFormat;

			// Work out a response for each section.
			for (int i = 0; i < rspSectionCount; ++i)
			{
				uint sectionOffset;
				ByteManipulators.FromBigEndianBytesUINT32(responseBytes, ref responseOffsetIdx, out sectionOffset);

				// Response sections beyond the request list decode without a request to match
				// against.
				SmlSection requestSection = (i < reqSectionCount) ? _sections[i] : null;

				var response = SmlSectionResponse.FromBytes(ecmp, responseBytes, irBlocksStart + sectionOffset,
					requestSection);
				if (response == null)
				{
					// One bad section discards the whole result; responses gathered so far remain
					// in the out list.
					return SmlProcessingResult.InvalidSectionResponse;
				}

				responses.Add(response);
			}

			return res;
		}

		/// <summary>
		/// Validate the SML header and CRC.
		/// </summary>
		/// <param name="data">Received packet data.</param>
		/// <param name="crc">Calculated CRC.</param>
		/// <returns></returns>
		static SmlProcessingResult ValidateSmlHeader(byte[] data, out uint crc)
		{
			crc = 0;

			// At least the 8-byte header plus the 2-byte section count is needed before any field
			// is read.
			if ((data == null) || (data.Length < SectionCountOffset + 2)) return SmlProcessingResult.FailedUnrecognisedFormat;

			int headerStartOffset = 0;

			// Check header ID and version.
			uint headerIdVersion;
			ByteManipulators.FromBigEndianBytesUINT32(data, ref headerStartOffset, out headerIdVersion);
			// Everything except the version byte must match the magic ID.
			if ((headerIdVersion & ~SmlHeaderIdVersionMask) != SmlHeaderId)
				return SmlProcessingResult.FailedUnrecognisedFormat;

			// Only version 0 is accepted, matching SmlVersion.
			if ((headerIdVersion & SmlHeaderIdVersionMask) != SmlVersion)
				return SmlProcessingResult.FailedUnsupportedVersion;

			//
			// Verify CRC.
			//
			uint crcLocal;
			ByteManipulators.FromBigEndianBytesUINT32(data, ref headerStartOffset, out crcLocal);

			uint calculatedPayloadCrc = CRC32.Calculate(data, 8, data.Length, CRC32.T_CRC_DIRECTION.FORWARD_INCREMENT);

			// The CRC check can be turned off through a general setting; the CRC is still
			// calculated and returned.
			if (!Settings.GeneralSettings.IsSet(OptionSmlIgnoreCrcMismatch) && (crcLocal != calculatedPayloadCrc))
				return SmlProcessingResult.FailedCrc;

			crc = calculatedPayloadCrc;
			return SmlProcessingResult.Ok;
		}

		#region ICommsUser Request Methods

		/// <summary>
		/// Issue Info request.
		/// </summary>
		/// <param name="request"></param>
		/// <returns></returns>
		public T_STATUS Info(ECMPInfoRequest request)
		{
			return QueueRequest(request);
		}

		/// <summary>
		/// Issue Interrogate request.
		/// </summary>
		public T_STATUS Interrogate(ECMPInterrogateRequest request)
		{
			return QueueRequest(request);
		}

		/// <summary>
		/// Issue a Read request.
		/// </summary>
		public T_STATUS Read(ECMPReadRequest request)
		{
			// Only requests with a single addressing scheme are queued, because the section format
			// stores only one address per request.
			if (!request.IsSingleAddressingScheme()) return T_STATUS.FAILED_INVALID_REQUEST;
			return QueueRequest(request);
		}

		/// <summary>
		/// Issue a ReadWithType request.
		/// </summary>
		public T_STATUS ReadWithType(ECMPReadWithTypeRequest request)
		{
			if (!request.IsSingleAddressingScheme()) return T_STATUS.FAILED_INVALID_REQUEST;
			return QueueRequest(request);
		}

		/// <summary>
		/// Issue a Write request.
		/// </summary>
		public T_STATUS Write(ECMPWriteRequest request)
		{
			if (!request.IsSingleAddressingScheme()) return T_STATUS.FAILED_INVALID_REQUEST;
			return QueueRequest(request);
		}

		/// <summary>
		/// Issue an ObjectInfo request.
		/// </summary>
		public T_STATUS ObjectInfo(ECMPObjectInfoRequest request)
		{
			return QueueRequest(request);
		}

		/// <summary>
		/// Issue a GetNextObjects request.
		/// </summary>
		public T_STATUS GetNextObjects(ECMPGetNextObjectsRequest request)
		{
			return QueueRequest(request);
		}

		/// <summary>
		/// Issue a FileDelete request.
		/// </summary>
		public T_STATUS FileDelete(FileDeleteMessageRequest request)
		{
			return QueueRequest(request);
		}

		/// <summary>
		/// Issue a FolderCreat request.
		/// </summary>
		public T_STATUS FolderCreate(FolderCreateMessageRequest request)
		{
			return QueueRequest(request);
		}

		/// <summary>
		/// Issue a GetSyncInfo request.
		/// </summary>
		public T_STATUS GetSyncInfo(ECMPSyncInfoRequest request)
		{
			return QueueRequest(request);
		}

		/// <summary>
		/// Issue a cyclic link request.
		/// </summary>
		public T_STATUS CyclicLink(ECMPCyclicLinkRequestBase request)
		{
			return QueueRequest(request);
		}

		/// <summary>
		/// Issue a GetDiagnostics request.
		/// </summary>
		/// <remarks>
		/// Not for use in live environments as this is only available to a commissioner with firmware diagnostics enabled.
		/// </remarks>
		public T_STATUS GetDiagnostics(ECMPDiagnosticRequest request)
		{
			return QueueRequest(request);
		}

		public T_STATUS GetProgramStatus(ECMPProgramStatusRequest request)
		{
			return QueueRequest(request);
		}

		public T_STATUS SetProgramControl(ECMPProgramControlRequest request)
		{
			return QueueRequest(request);
		}

		/// <summary>
		/// Add a request represented by an ECMPUserRequest base class.
		/// </summary>
		/// <param name="request">Request to add.</param>
		/// <returns>OK if request queued successfully.</returns>
		public T_STATUS Request(ECMPUserRequest request)
		{
			return QueueRequest(request);
		}

		/// <summary>
		/// Queue multple requests.
		/// </summary>
		/// <param name="requests">Requests to queue.</param>
		/// <returns>OK if all requests queued successfully.</returns>
		public T_STATUS Request(IEnumerable<ECMPUserRequest> requests)
		{
			// Queuing stops at the first failure; the requests before it stay queued.
			foreach (var req in requests)
			{
				var res = QueueRequest(req);
				if (res != T_STATUS.OK) return res;
			}

			return T_STATUS.OK;
		}

		#endregion

		#region Deserialisation

		/// <summary>
		/// Populate this object with data from an SML file.
		/// </summary>
		/// <param name="filename">SML file to load.</param>
		/// <returns>True on success.</returns>
		public bool LoadRequestFile(string filename)
		{
			// Any exception, including a missing file or malformed data, ends up as false.
			bool res = false;

			try
			{
				using (var stream = File.OpenRead(filename))
				{
					res = ReadRequestStream(stream);
				}
			}
			catch
			{
			}

			return res;
		}

		/// <summary>
		/// Populate this object with data from an SML stream.
		/// </summary>
		/// <param name="s">SML input stream.</param>
		/// <returns>True on success.</returns>
		public bool ReadRequestStream(Stream s)
		{
			// Loaded sections replace any recorded ones, even when the load then fails.
			_sections.Clear();
			_currentSmlSection = null;

			// Read data to byte array
			var reader = new BinaryReader(s);
			// The stream must be seekable so that Length works, and no longer than int.MaxValue.
			byte[] bytes = reader.ReadBytes((int)s.Length);

			uint crc;
			if (ValidateSmlHeader(bytes, out crc) != SmlProcessingResult.Ok) return false;
			this.DataCrc = crc;

			int idx = SectionCountOffset;

			// Section count
			ushort sectionCount;
			ByteManipulators.FromBigEndianBytesUINT16(bytes, ref idx, out sectionCount);

			int metaCacheStart = idx;
			int sectionsStart = idx + (4 * sectionCount);
			// The offset table must fit in the data; section offsets themselves are bounds-checked
			// by SmlSection.FromBytes.
			if (sectionsStart > bytes.Length) return false;

			for (int i = 0; i < sectionCount; ++i)
			{
				// Section offsets are relative to the start of the sections
				idx = sectionsStart + ByteManipulators.FromBigEndianBytesINT32(bytes, ref metaCacheStart);
				var sec = SmlSection.FromBytes(bytes, ref idx);
				if (sec == null) return false;

				this._sections.Add(sec);
			}

			return true;
		}

		#endregion

		T_STATUS InternalGo()
		{
			_ecmpEngine = new ECMPTxRxLayer();
			return T_STATUS.OK;
		}

		/// <summary>
		/// All requests go into one section until the section is full at 50 requests. After that
		/// AddRequest fails; a new section is started only by calling NewSection.
		/// </summary>
		T_STATUS QueueRequest(ECMPUserRequest request)
		{
			// Only add the section and start a new section if there is no current section.
			if (_currentSmlSection == null)
			{
				if (NewSection() != T_STATUS.OK) return T_STATUS.FAILED;
			}

			return _currentSmlSection.AddRequest(_commsAddress, request);
		}
	}
}
