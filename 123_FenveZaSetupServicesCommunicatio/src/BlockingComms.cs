/*
 * Exposes blocking request/response calls to a device over two separate paths that share one
 * target address. The CMP methods use a lazily created CTComms with a registered user id, issue a
 * request, then spin on PollForResponse while pumping Windows messages. The other methods build
 * ECMP request objects, send them through SynchronousComms.Instance and cast the reply to the
 * matching response type. Results land in CmpReturnCode and CmpStatusCode or in returned status
 * values, and ThrowExceptions decides whether failures throw or only return a failure value.
 * CMPOnline must run before any Cmp call, and those calls read _mAddress, which only the addressed
 * constructor sets.
 */
using ResetType = FenveZa.Connection.ResetType;
using FenveZa.CommsServer;
using FenteVio;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FenveZa.Setup.Services.Communications.ECMP
{
    public class BlockingComms : IDisposable
    {
        #region Constructor - inheritance
        /// <summary>
        /// Created by both constructors, started by Online, stopped by Offline and disposed by
        /// Dispose. The ECMP request methods in this class send through SynchronousComms.Instance
        /// rather than through this object.
        /// </summary>
        private ASynchronousCommsUser _mComms;
        /// <summary>
        /// Starts as the Ethernet protocol and is replaced by the addressed constructor or
        /// SetProtocol. Online passes it to Go, and GetResponse sends every request with it.
        /// </summary>
        private FenveZa.CommsServer.Protocol _mProtocol = FenveZa.CommsServer.Protocol.EthernetProtocol();

        /// <summary>
        /// Null until CMPOnline creates it and null again after CmpOffline, so every Cmp call
        /// between those two needs CMPOnline to have run first.
        /// </summary>
        private CTComms _mCmpComms;
        /// <summary>
        /// -1 means no user has been registered; CmpOffline checks it before deleting the user.
        /// </summary>
        private int _mCmpUserId = -1;

        /// <summary>
        /// Stays null with the parameterless constructor, so WholeAddress and every Cmp method that
        /// reads WholeAddressAsString would throw NullReferenceException on such an instance.
        /// </summary>
        private FenveZa.Connection.CommsAddress _mAddress = null;
        public string WholeAddress { get { return _mAddress.WholeAddressAsString; } }

        /// <summary>
        /// Holds the library return code of the most recent CMP request; it is overwritten on each
        /// call.
        /// </summary>
        public enmKnReturnCodes CmpReturnCode { get; set; }
        /// <summary>
        /// Set from the polled status by WaitForResponse, and by CmpCheckNode, which stores
        /// KN_ST_ACK for any non-negative status.
        /// </summary>
        public enmKnStatusCodes CmpStatusCode { get; set; }

        /// <summary>
        /// False after either constructor. When true, HandleError throws; when false, callers get
        /// false, null, int.MinValue or the non-OK status instead.
        /// </summary>
        public bool ThrowExceptions { get; set; }

        public delegate void FileTransferProgressChangedHandler(object sender, FileTransferProgressChangedEventArgs e);
        public event FileTransferProgressChangedHandler FileTransferProgressChanged;

        /// <summary>
        /// Applies its timeouts through the static SetTimeouts call, so they are not tied to this
        /// instance, and Online later replaces them. It leaves the address null and does not
        /// subscribe to progress events, so FileTransferProgressChanged is not raised from this
        /// constructor's _mComms.
        /// </summary>
        public BlockingComms()
        {
            _mAddress = null;
            _mComms = new ASynchronousCommsUser();
            FenveZa.CommsServer.ASynchronousCommsUser.SetTimeouts(
                new FenveZa.Connection.CommunicationsTimeouts()
                {
                    DefaultTimeout = 2000,
                    FileCloseTimeout = 3000,
                    FileCreateTimeout = 5000,
                    FileDeleteTimeout = 5000,
                    FileWriteTimeout = 5000,
                    PostFileWriteTimeout = 5000
                }
            );
            ThrowExceptions = false;
        }

        /// <summary>
        /// Combines the given address with the slot into a new CommsAddress. Removing the handler
        /// before adding it keeps at most one subscription of mComms_FileTransferProgressChanged.
        /// </summary>
        public BlockingComms(FenveZa.CommsServer.Protocol protocol, FenveZa.Connection.CommsAddress address, int slot)
        {
            _mProtocol = protocol;
            _mAddress = new FenveZa.Connection.CommsAddress(address, slot);
            _mComms = new ASynchronousCommsUser();
            _mComms.FileTransferProgressChanged -= new EventHandler<FileTransferProgressChangedEventArgs>(mComms_FileTransferProgressChanged);
            _mComms.FileTransferProgressChanged += new EventHandler<FileTransferProgressChangedEventArgs>(mComms_FileTransferProgressChanged);
            ThrowExceptions = false;
        }

        /// <summary>
        /// Re-raises the progress event with this object as sender; when nobody has subscribed, the
        /// event is null and is skipped.
        /// </summary>
        void mComms_FileTransferProgressChanged(object sender, FileTransferProgressChangedEventArgs e)
        {
            if (FileTransferProgressChanged != null)
                FileTransferProgressChanged(this, e);
        }

        #endregion Constructor -  inheritance

        #region Class Data Members
        /// <summary>
        /// Throws only when ThrowExceptions is true; otherwise it does nothing and the caller's own
        /// return value carries the failure.
        /// </summary>
        protected void HandleError(string description)
        {
            if (ThrowExceptions)
                throw new Exception(description);
        }

        /// <summary>
        /// Treats every status other than RESPONSE_OK as an error, RESPONSE_WARNING included, and
        /// returns the status unchanged so callers can pass it straight back.
        /// </summary>
        protected T_RESPONSE_STATUS HandleResponse(T_RESPONSE_STATUS status)
        {
            if (status != T_RESPONSE_STATUS.RESPONSE_OK)
                HandleError(string.Format("Unexpected response: {0}", status));
            return status;
        }

        /// <summary>
        /// Affects the next Online call and every request sent after it; it does not restart a
        /// running _mComms.
        /// </summary>
        public void SetProtocol(Protocol theProtocol)
        {
            _mProtocol = theProtocol;
        }

        #endregion

        #region E-CMP Interface Functions

        /// <summary>
        /// Does nothing while a CTComms already exists. A negative user id from RegisterUser throws
        /// whatever ThrowExceptions says.
        /// </summary>
        public void CMPOnline()
        {
            if (_mCmpComms == null)
            {
                _mCmpComms = new FenteVio.CTComms();

                KNM_PARAMETERS parameters = new KNM_PARAMETERS();
                // Reads the current parameters first, so only the timeouts and protocol set below
                // change.
                _mCmpComms.GetParameters(ref parameters);
                parameters.TimeOut = 10000;
                parameters.EraseTimeOut = 25000;
                parameters.ProgTimeOut = 25000;
                parameters.Protocol = enmKnProtocols.KN_PROTOCOL_CTMODTCP;
                _mCmpComms.SetParameters(ref parameters);

                _mCmpUserId = _mCmpComms.RegisterUser(1, 0, 0, "SIATestRunner");
                if (_mCmpUserId < 0)
                    throw new Exception(string.Format("Unexpected CMP User ID from Register: {0}", _mCmpUserId));
            }
        }

        /// <summary>
        /// Deletes the registered user only when a user id and the CTComms both exist, and drops
        /// the CTComms in every case.
        /// </summary>
        public void CmpOffline()
        {
            if ((_mCmpUserId != -1) && (_mCmpComms != null))
                _mCmpComms.DeleteUser(_mCmpUserId);

            _mCmpComms = null;
        }

        /// <summary>
        /// Replaces the constructor's timeouts with 10000 ms for each file operation, keeping
        /// DefaultTimeout at 2000 ms, and lets the caller choose the post-write timeout. A buffer
        /// size of zero or less leaves _mComms with its current maximum; any positive value, e.g.
        /// the default 328, is applied before Go starts it with _mProtocol.
        /// </summary>
        public void Online(int postFileWriteTimeout = 500, int maxTransmitBufferSizeBytes = 328)
        {
            FenveZa.CommsServer.ASynchronousCommsUser.SetTimeouts(
                new FenveZa.Connection.CommunicationsTimeouts()
                {
                    DefaultTimeout = 2000,
                    FileCloseTimeout = 10000,
                    FileCreateTimeout = 10000,
                    FileDeleteTimeout = 10000,
                    FileWriteTimeout = 10000,
                    PostFileWriteTimeout = postFileWriteTimeout
                }
            );
            if (maxTransmitBufferSizeBytes > 0)
            {
                _mComms.MaxTransmitBufferSizeBytes = maxTransmitBufferSizeBytes;
            }
            _mComms.Go(_mProtocol);
        }

        /// <summary>
        /// Safe to call more than once or before Online, since it only checks for null before Stop.
        /// </summary>
        public void Offline()
        {
            if (_mComms != null)
                _mComms.Stop();
        }

        /// <summary>
        /// Loops until PollForResponse returns true or reports a non-zero user id, calling
        /// Application.DoEvents on each pass so the UI keeps handling messages; the loop sets no
        /// time limit of its own. It stores the status in CmpStatusCode whatever happens and
        /// returns true only for KN_ST_OK.
        /// </summary>
        protected bool WaitForResponse()
        {
            int pUserID = 0;
            int statusCode = 0;
            while (!_mCmpComms.PollForResponse(_mCmpUserId, out pUserID, out statusCode))
            {
                if (pUserID != 0)
                    break;

                Application.DoEvents();
            }
            CmpStatusCode = (enmKnStatusCodes)statusCode;

            return (statusCode == (int)enmKnStatusCodes.KN_ST_OK);
        }

        /// <summary>
        /// Polls only when CheckNode returns KN_RC_OK; otherwise it returns 0 and leaves
        /// CmpStatusCode as it was. A negative status, e.g. -3, is stored and reported through
        /// HandleError and returned as -3, while any status of 0 or more records KN_ST_ACK.
        /// </summary>
        public int CmpCheckNode()
        {
            CmpReturnCode = _mCmpComms.CheckNode(_mCmpUserId, _mAddress.WholeAddressAsString);
            int statusCode = 0;
            if (CmpReturnCode == enmKnReturnCodes.KN_RC_OK)
            {
                int pUserID = 0;
                // Same wait loop as WaitForResponse, kept inline because this method judges the
                // status by its sign instead of comparing it with KN_ST_OK.
                while (!_mCmpComms.PollForResponse(_mCmpUserId, out pUserID, out statusCode))
                {
                    if (pUserID != 0)
                        break;

                    Application.DoEvents();
                }

                if (statusCode < 0)
                {
                    CmpStatusCode = (enmKnStatusCodes)statusCode;
                    HandleError(string.Format("CMPCheckNode failed with status code: {0}", CmpStatusCode));
                }
                else
                    CmpStatusCode = enmKnStatusCodes.KN_ST_ACK;
            }
            return statusCode;
        }

        /// <summary>
        /// Runs CmpCheckNode first but ignores its result, so the download goes ahead even if the
        /// node check failed.
        /// </summary>
        public bool CmpDownloadFile(string srcFilePath, string dstFilePath)
        {
            CmpCheckNode();

            KNM_PARAMETERS parameters = new KNM_PARAMETERS();
            _mCmpComms.GetParameters(ref parameters);
            // Widens the timeouts for the transfer: 11000 ms general, 20000 ms erase, 40000 ms
            // program.
            parameters.TimeOut = 11000;
            parameters.EraseTimeOut = 20000;
            parameters.ProgTimeOut = 40000;
            _mCmpComms.SetParameters(ref parameters);

            CmpReturnCode = _mCmpComms.DownLoad(_mCmpUserId, _mAddress.WholeAddressAsString,
                                                srcFilePath, dstFilePath);
            bool retVal = false;
            if (CmpReturnCode == enmKnReturnCodes.KN_RC_OK)
                retVal = WaitForResponse();

            // Restores short timeouts whether or not the download succeeded. These differ from
            // CMPOnline's 10000/25000/25000 values and also set TickRate and TCPIPTimeout, so
            // later CMP calls run with these settings.
            parameters.TickRate = 10;
            parameters.TimeOut = 300;
            parameters.ProgTimeOut = 500;
            parameters.EraseTimeOut = 10000;
            parameters.TCPIPTimeout = 3000;
            _mCmpComms.SetParameters(ref parameters);

            if (!retVal)
                HandleError("CMPDownloadFile failed");

            return retVal;
        }

        /// <summary>
        /// Keeps the timeouts currently set; WaitForResponse runs only when UpLoad returned
        /// KN_RC_OK, thanks to the short-circuit &amp;&amp;.
        /// </summary>
        public bool CmpUploadFile(string srcFilePath, string dstFilePath)
        {
            CmpCheckNode();

            CmpReturnCode = _mCmpComms.UpLoad(_mCmpUserId, _mAddress.WholeAddressAsString,
                                              srcFilePath, dstFilePath);

            if ((CmpReturnCode == enmKnReturnCodes.KN_RC_OK) && WaitForResponse())
                return true;

            HandleError("CMPUploadFile failed");
            return false;
        }

        /// <summary>
        /// Reads the parameters of a new CTComms, changes only Protocol to the Modbus TCP value and
        /// writes them back. The new instance is not kept, so _mCmpComms is not touched.
        /// </summary>
        public static void SetTcpipComms()
        {
            CTComms theCmp = new FenteVio.CTComms();

            KNM_PARAMETERS parameters = new KNM_PARAMETERS();
            theCmp.GetParameters(ref parameters);
            parameters.Protocol = enmKnProtocols.KN_PROTOCOL_CTMODTCP;
            theCmp.SetParameters(ref parameters);
        }

        /// <summary>
        /// Same as SetTcpipComms but selects the RTU protocol value.
        /// </summary>
        public static void SetRtuComms()
        {
            CTComms theCmp = new FenteVio.CTComms();

            KNM_PARAMETERS parameters = new KNM_PARAMETERS();
            theCmp.GetParameters(ref parameters);
            parameters.Protocol = enmKnProtocols.KN_PROTOCOL_CTEMODRTU;
            theCmp.SetParameters(ref parameters);
        }

        /// <summary>
        /// Addresses a register object with the menu as AddrHigh, the parameter as AddrLow and bit
        /// 0, and passes it by ref to WriteObject.
        /// </summary>
        public bool CmpWriteParameter(int menu, int parameter, int value)
        {
            KNM_OBJ temp = new KNM_OBJ();
            temp.ObjType = enmKN_OBJ_Types.KN_OBJ_REG;
            temp.AddrHigh = menu;
            temp.AddrLow = parameter;
            temp.BitNumber = 0;
            temp.Value_I = value;

            CmpReturnCode = _mCmpComms.WriteObject(_mCmpUserId, _mAddress.WholeAddressAsString, ref temp);

            if ((CmpReturnCode == enmKnReturnCodes.KN_RC_OK) && WaitForResponse())
                return true;

            HandleError("CMPWriteParameter failed");
            return false;
        }

        public bool CmpWriteParameterList(int[] menu, int[] parameter, int[] value)
        {
            // All three arrays must have the same length; on a mismatch nothing is sent and the
            // result is false unless HandleError throws.
            if ((menu.Length != parameter.Length) || (menu.Length != value.Length))
            {
                HandleError("CMPWriteParameterList Parameter mismatch");
                return false;
            }
            int paramCount = menu.Length;
            // The array always has at least 10 slots: 3 parameters give 10 entries, 7 of them
            // default, and 12 parameters give 12. paramCount, not the array length, is what
            // WriteObjectList receives as the count.
            KNM_OBJ[] objList = new KNM_OBJ[Math.Max(10, paramCount)];
            for (int i = 0; i < paramCount; i++)
            {
                KNM_OBJ temp = new KNM_OBJ();
                temp.ObjType = enmKN_OBJ_Types.KN_OBJ_REG;
                temp.AddrHigh = menu[i];
                temp.AddrLow = parameter[i];
                temp.BitNumber = 0;
                temp.Value_I = value[i];

                objList.SetValue(temp, i);
            }

            CmpReturnCode = _mCmpComms.WriteObjectList(_mCmpUserId, _mAddress.WholeAddressAsString, objList, paramCount);

            if ((CmpReturnCode == enmKnReturnCodes.KN_RC_OK) && WaitForResponse())
                return true;

            HandleError("CMPWriteParameterList failed");
            return false;
        }

        /// <summary>
        /// Calls DPLRunControl with 1 and judges success by the return code alone, without waiting
        /// for a device response.
        /// </summary>
        public bool CmpProgramStart()
        {
            CmpReturnCode = _mCmpComms.DPLRunControl(_mCmpUserId, _mAddress.WholeAddressAsString, 1);
            if (CmpReturnCode == enmKnReturnCodes.KN_RC_OK)
                return true;

            HandleError(string.Format("CMPProgramStart failed with return code = {0}", CmpReturnCode));
            return false;
        }

        /// <summary>
        /// Calls DPLRunControl with 0 and, like CmpProgramStart, does not poll for a response.
        /// </summary>
        public bool CmpProgramStop()
        {
            CmpReturnCode = _mCmpComms.DPLRunControl(_mCmpUserId, _mAddress.WholeAddressAsString, 0);
            if (CmpReturnCode == enmKnReturnCodes.KN_RC_OK)
                return true;

            HandleError(string.Format("CMPProgramStop failed with return code = {0}", CmpReturnCode));
            return false;
        }

        /// <summary>
        /// Builds the same register object as CmpWriteParameter without a value. After a successful
        /// read the value comes from entry 0 of the library's object list data for this user.
        /// </summary>
        public int CmpParameterValue(int menu, int parameter)
        {
            KNM_OBJ temp = new KNM_OBJ();
            temp.ObjType = enmKN_OBJ_Types.KN_OBJ_REG;
            temp.AddrHigh = menu;
            temp.AddrLow = parameter;
            temp.BitNumber = 0;

            CmpReturnCode = _mCmpComms.ReadObject(_mCmpUserId, _mAddress.WholeAddressAsString, ref temp);

            if ((CmpReturnCode == enmKnReturnCodes.KN_RC_OK) && WaitForResponse())
                return _mCmpComms.get_ObjectListData(_mCmpUserId, 0).Value_I;

            HandleError("CMPParameterValue failed");
            // int.MinValue marks a failed read when ThrowExceptions is false, so a parameter that
            // really holds int.MinValue looks the same as a failure.
            return int.MinValue;
        }

        /// <summary>
        /// Returns null on a length mismatch or a failed read. On success the values follow the
        /// input order, so pValues[i] belongs to menu[i] and parameter[i].
        /// </summary>
        public int[] CmpParameterValueList(int[] menu, int[] parameter)
        {
            if (menu.Length != parameter.Length)
            {
                HandleError("CMParameterValueList Parameter mismatch");
                return null;
            }
            int paramCount = menu.Length;
            // Padded to at least 10 entries like the write list; only paramCount entries are
            // filled, and that count is passed to ReadObjectList.
            KNM_OBJ[] objList = new KNM_OBJ[Math.Max(10, paramCount)];
            for (int i = 0; i < paramCount; i++)
            {
                KNM_OBJ temp = new KNM_OBJ();
                temp.ObjType = enmKN_OBJ_Types.KN_OBJ_REG;
                temp.AddrHigh = menu[i];
                temp.AddrLow = parameter[i];
                temp.BitNumber = 0;

                objList.SetValue(temp, i);
            }

            CmpReturnCode = _mCmpComms.ReadObjectList(_mCmpUserId, _mAddress.WholeAddressAsString, objList, paramCount);

            if ((CmpReturnCode == enmKnReturnCodes.KN_RC_OK) && WaitForResponse())
            {
                int[] pValues = new int[paramCount];

                for (int i = 0; i < paramCount; i++)
                    pValues[i] = _mCmpComms.get_ObjectListData(_mCmpUserId, i).Value_I;

                return pValues;
            }

            HandleError("CMPParameterValueList failed");
            return null;
        }

        #endregion

        #region ASynchronous_Comms

        /// <summary>
        /// Sends with the _mProtocol and _mAddress fields; the protocol and address arguments are
        /// not read. The status goes through HandleResponse, so with ThrowExceptions set any non-OK
        /// status throws here before the caller can set its response.
        /// </summary>
        private T_RESPONSE_STATUS GetResponse(FenveZa.CommsServer.Protocol protocol, FenveZa.Connection.CommsAddress address, ECMPUserRequest txData, out ECMPUserResponse rxData)
        {
            var (status, response) = SynchronousComms.Instance.GetRequestResponse(_mProtocol, _mAddress, txData);
            rxData = response;
            return HandleResponse(status);
        }

        /// <summary>
        /// Shows the pattern every ECMP method here follows. It sends a typed request, casts the
        /// raw reply only for OK or WARNING, and returns null for any other status. With
        /// ThrowExceptions false the second HandleResponse only passes the status back; with it
        /// true a warning has already thrown inside GetResponse. The direct cast throws
        /// InvalidCastException if the reply has another type.
        /// </summary>
        public T_RESPONSE_STATUS FileWrite(string fromFilename, string toFileName, out FileWriteDiskMessageResponse response)
        {
            FileWriteDiskMessageRequest req = new FileWriteDiskMessageRequest(fromFilename, toFileName, FileWriteOptions.DoNotCreateEncrpytedVersion);
            ECMPUserResponse rawResp;
            var status = GetResponse(_mProtocol, _mAddress, req, out rawResp);
            if ((status == T_RESPONSE_STATUS.RESPONSE_OK) ||
                (status == T_RESPONSE_STATUS.RESPONSE_WARNING))
                response = (FileWriteDiskMessageResponse)rawResp;
            else
                response = null;
            return HandleResponse(status);
        }

        /// <summary>
        /// Sends the bytes in memory rather than a disk file, with the same option that skips the
        /// encrypted version.
        /// </summary>
        public T_RESPONSE_STATUS FileWrite(string filename, byte[] data, out FileWriteBytesMessageResponse response)
        {
            FileWriteBytesMessageRequest req = new FileWriteBytesMessageRequest(data, filename, FileWriteOptions.DoNotCreateEncrpytedVersion);

            ECMPUserResponse rawResp;
            var status = GetResponse(_mProtocol, _mAddress, req, out rawResp);
            if ((status == T_RESPONSE_STATUS.RESPONSE_OK) ||
                (status == T_RESPONSE_STATUS.RESPONSE_WARNING))
                response = (FileWriteBytesMessageResponse)rawResp;
            else
                response = null;
            return HandleResponse(status);
        }

        /// <summary>
        /// Only TargetFileName is set on the request; the reply is cast for OK or WARNING as in the
        /// other methods.
        /// </summary>
        public T_RESPONSE_STATUS FileDelete(string filename, out FileDeleteMessageResponse response)
        {
            FileDeleteMessageRequest req = new FileDeleteMessageRequest();
            req.TargetFileName = filename;
            ECMPUserResponse rawResp;
            var status = GetResponse(_mProtocol, _mAddress, req, out rawResp);

            if ((status == T_RESPONSE_STATUS.RESPONSE_OK) ||
                (status == T_RESPONSE_STATUS.RESPONSE_WARNING))
                response = (FileDeleteMessageResponse)rawResp;
            else
                response = null;
            return HandleResponse(status);
        }

        /// <summary>
        /// An OK or WARNING status gives a typed reply that holds the answer; any other status
        /// gives a null response.
        /// </summary>
        public T_RESPONSE_STATUS FileExists(string Filename, out FileExistsResponse response)
        {
            FileExistsRequest req = new FileExistsRequest();
            req.TargetFileName = Filename;
            ECMPUserResponse rawResp;
            var status = GetResponse(_mProtocol, _mAddress, req, out rawResp);

            if ((status == T_RESPONSE_STATUS.RESPONSE_OK) ||
                (status == T_RESPONSE_STATUS.RESPONSE_WARNING))
                response = (FileExistsResponse)rawResp;
            else
                response = null;
            return HandleResponse(status);
        }

        /// <summary>
        /// Builds the same request as FileWrite(string, string, out ...), so the two calls behave
        /// alike.
        /// </summary>
        public T_RESPONSE_STATUS FileWriteFromDisk(string fromFile, string toFile, out FileWriteDiskMessageResponse response)
        {
            FileWriteDiskMessageRequest req = new FileWriteDiskMessageRequest(fromFile, toFile, FileWriteOptions.DoNotCreateEncrpytedVersion);
            ECMPUserResponse rawResp;
            var status = GetResponse(_mProtocol, _mAddress, req, out rawResp);
            if ((status == T_RESPONSE_STATUS.RESPONSE_OK) ||
                (status == T_RESPONSE_STATUS.RESPONSE_WARNING))
                response = (FileWriteDiskMessageResponse)rawResp;
            else
                response = null;
            return HandleResponse(status);
        }

        /// <summary>
        /// Differs from FileWriteFromDisk only in letting the caller choose the FileWriteOptions.
        /// </summary>
        public T_RESPONSE_STATUS FirmwareWriteFromDisk(string fromFile, string toFile, FileWriteOptions options, out FileWriteDiskMessageResponse response)
        {
            FileWriteDiskMessageRequest req = new FileWriteDiskMessageRequest(fromFile, toFile, options);
            ECMPUserResponse rawResp;
            var status = GetResponse(_mProtocol, _mAddress, req, out rawResp);
            if ((status == T_RESPONSE_STATUS.RESPONSE_OK) ||
                (status == T_RESPONSE_STATUS.RESPONSE_WARNING))
                response = (FileWriteDiskMessageResponse)rawResp;
            else
                response = null;
            return HandleResponse(status);
        }

        /// <summary>
        /// fromFile is the file on the target (TargetFileName) and toFile is the local disk path
        /// (DiskFileName), the reverse of the disk write methods.
        /// </summary>
        public T_RESPONSE_STATUS FileReadToDisk(string fromFile, string toFile, out FileReadDiskMessageResponse response)
        {
            FileReadDiskMessageRequest req = new FileReadDiskMessageRequest();
            req.DiskFileName = toFile;
            req.TargetFileName = fromFile;
            ECMPUserResponse rawResp;
            var status = GetResponse(_mProtocol, _mAddress, req, out rawResp);

            if ((status == T_RESPONSE_STATUS.RESPONSE_OK) ||
                (status == T_RESPONSE_STATUS.RESPONSE_WARNING))
                response = (FileReadDiskMessageResponse)rawResp;
            else
                response = null;
            return HandleResponse(status);
        }

        /// <summary>
        /// Asks for the target file's contents back in the reply rather than saved to a disk file.
        /// </summary>
        public T_RESPONSE_STATUS FileReadToBytes(string fromFile, out FileReadBytesMessageResponse response)
        {
            FileReadBytesMessageRequest req = new FileReadBytesMessageRequest();
            req.TargetFileName = fromFile;
            ECMPUserResponse rawResp;
            var status = GetResponse(_mProtocol, _mAddress, req, out rawResp);

            if ((status == T_RESPONSE_STATUS.RESPONSE_OK) ||
                (status == T_RESPONSE_STATUS.RESPONSE_WARNING))
                response = (FileReadBytesMessageResponse)rawResp;
            else
                response = null;
            return HandleResponse(status);
        }

        /// <summary>
        /// The directory goes into the FileListRequest constructor; no other request fields are set
        /// here.
        /// </summary>
        public T_RESPONSE_STATUS FileList(string directory, out FileListResponse response)
        {
            FileListRequest req = new FileListRequest(directory);
            ECMPUserResponse rawResp;
            var status = GetResponse(_mProtocol, _mAddress, req, out rawResp);

            if ((status == T_RESPONSE_STATUS.RESPONSE_OK) ||
                (status == T_RESPONSE_STATUS.RESPONSE_WARNING))
                response = (FileListResponse)rawResp;
            else
                response = null;
            return HandleResponse(status);
        }

        /// <summary>
        /// Passes the info type, menu and parameter straight into the request constructor.
        /// </summary>
        public T_RESPONSE_STATUS ObjectInfo(T_INFO_TYPE infoType, int menu, int parameter, out ECMPObjectInfoResponse response)
        {
            ECMPObjectInfoRequest req = new ECMPObjectInfoRequest(infoType, menu, parameter);
            ECMPUserResponse rawResp;
            var status = GetResponse(_mProtocol, _mAddress, req, out rawResp);

            if ((status == T_RESPONSE_STATUS.RESPONSE_OK) ||
                (status == T_RESPONSE_STATUS.RESPONSE_WARNING))
                response = (ECMPObjectInfoResponse)rawResp;
            else
                response = null;
            return HandleResponse(status);
        }

        public T_RESPONSE_STATUS ProgramStart(out ECMPProgramControlResponse response)
        {
            // Uses the Compile_Run control with SubCommand and Target both 0.
            ECMPProgramControlRequest req = new ECMPProgramControlRequest(ProgramControl.Compile_Run);
            ECMPUserResponse rawResp;

            req.SubCommand = 0;
            req.Target = 0;

            var status = GetResponse(_mProtocol, _mAddress, req, out rawResp);
            if ((status == T_RESPONSE_STATUS.RESPONSE_OK) ||
                (status == T_RESPONSE_STATUS.RESPONSE_WARNING))
                response = (ECMPProgramControlResponse)rawResp;
            else
                response = null;

            return HandleResponse(status);
        }

        public T_RESPONSE_STATUS ProgramStop(out ECMPProgramControlResponse response)
        {
            // Same request shape as ProgramStart with the Stop control.
            ECMPProgramControlRequest req = new ECMPProgramControlRequest(ProgramControl.Stop);
            ECMPUserResponse rawResp;

            req.SubCommand = 0;
            req.Target = 0;

            var status = GetResponse(_mProtocol, _mAddress, req, out rawResp);
            if ((status == T_RESPONSE_STATUS.RESPONSE_OK) ||
                (status == T_RESPONSE_STATUS.RESPONSE_WARNING))
                response = (ECMPProgramControlResponse)rawResp;
            else
                response = null;

            return HandleResponse(status);
        }

        /// <summary>
        /// The three reset methods send the same Reset control and differ only in SubCommand: 0
        /// here, 1 for cold and 2 for origin.
        /// </summary>
        public T_RESPONSE_STATUS ProgramResetWarm(out ECMPProgramControlResponse response)
        {
            ECMPProgramControlRequest req = new ECMPProgramControlRequest(ProgramControl.Reset);
            ECMPUserResponse rawResp;

            req.SubCommand = 0;
            req.Target = 0;

            var status = GetResponse(_mProtocol, _mAddress, req, out rawResp);
            if ((status == T_RESPONSE_STATUS.RESPONSE_OK) ||
                (status == T_RESPONSE_STATUS.RESPONSE_WARNING))
                response = (ECMPProgramControlResponse)rawResp;
            else
                response = null;

            return HandleResponse(status);
        }

        /// <summary>
        /// SubCommand 1 is what separates this from the warm and origin resets.
        /// </summary>
        public T_RESPONSE_STATUS ProgramResetCold(out ECMPProgramControlResponse response)
        {
            ECMPProgramControlRequest req = new ECMPProgramControlRequest(ProgramControl.Reset);
            ECMPUserResponse rawResp;

            req.SubCommand = 1;
            req.Target = 0;

            var status = GetResponse(_mProtocol, _mAddress, req, out rawResp);
            if ((status == T_RESPONSE_STATUS.RESPONSE_OK) ||
                (status == T_RESPONSE_STATUS.RESPONSE_WARNING))
                response = (ECMPProgramControlResponse)rawResp;
            else
                response = null;

            return HandleResponse(status);
        }

        /// <summary>
        /// SubCommand 2, with Target 0 like the other program controls.
        /// </summary>
        public T_RESPONSE_STATUS ProgramResetOrigin(out ECMPProgramControlResponse response)
        {
            ECMPProgramControlRequest req = new ECMPProgramControlRequest(ProgramControl.Reset);
            ECMPUserResponse rawResp;

            req.SubCommand = 2;
            req.Target = 0;

            var status = GetResponse(_mProtocol, _mAddress, req, out rawResp);
            if ((status == T_RESPONSE_STATUS.RESPONSE_OK) ||
                (status == T_RESPONSE_STATUS.RESPONSE_WARNING))
                response = (ECMPProgramControlResponse)rawResp;
            else
                response = null;

            return HandleResponse(status);
        }

        public T_RESPONSE_STATUS Read(List<ParameterID> parameters, out ECMPReadResponse response)
        {
            ECMPReadRequest req = new ECMPReadRequest();

            // Copies the menu and parameter of each entry into new ParameterID objects so the
            // request holds its own list; a null list throws in the foreach.
            req.Parameters = new List<FenveZa.CommsServer.ParameterID>();
            foreach (ParameterID parameter in parameters)
                req.Parameters.Add(new FenveZa.CommsServer.ParameterID(parameter.Menu, parameter.Parameter));

            ECMPUserResponse rawResp;

            var status = GetResponse(_mProtocol, _mAddress, req, out rawResp);
            if ((status == T_RESPONSE_STATUS.RESPONSE_OK) ||
                (status == T_RESPONSE_STATUS.RESPONSE_WARNING))
                response = (ECMPReadResponse)rawResp;
            else
                response = null;
            return HandleResponse(status);
        }

        public T_RESPONSE_STATUS Read(int menu, int parameter, out ECMPReadResponse response)
        {
            ECMPReadRequest req = new ECMPReadRequest(menu, parameter);

            ECMPUserResponse rawResp;
            var status = GetResponse(_mProtocol, _mAddress, req, out rawResp);
            if ((status == T_RESPONSE_STATUS.RESPONSE_OK) ||
                (status == T_RESPONSE_STATUS.RESPONSE_WARNING))
                response = (ECMPReadResponse)rawResp;
            else
                response = null;
            return HandleResponse(status);
        }

        /// <summary>
        /// Adds the slot to the request itself, separate from the slot already built into
        /// _mAddress.
        /// </summary>
        public T_RESPONSE_STATUS Read(int slot, int menu, int parameter, out ECMPReadResponse response)
        {
            ECMPReadRequest req = new ECMPReadRequest(slot, menu, parameter);

            ECMPUserResponse rawResp;
            var status = GetResponse(_mProtocol, _mAddress, req, out rawResp);
            if ((status == T_RESPONSE_STATUS.RESPONSE_OK) ||
                (status == T_RESPONSE_STATUS.RESPONSE_WARNING))
                response = (ECMPReadResponse)rawResp;
            else
                response = null;
            return HandleResponse(status);
        }

        /// <summary>
        /// Sends a request the caller has already built, so every field of it is the caller's
        /// choice.
        /// </summary>
        public T_RESPONSE_STATUS Write(ECMPWriteRequest req, out ECMPWriteResponse response)
        {
            ECMPUserResponse rawResp;
            var status = GetResponse(_mProtocol, _mAddress, req, out rawResp);

            if ((status == T_RESPONSE_STATUS.RESPONSE_OK) ||
                (status == T_RESPONSE_STATUS.RESPONSE_WARNING))
                response = (ECMPWriteResponse)rawResp;
            else
                response = null;
            return HandleResponse(status);
        }

        public T_RESPONSE_STATUS Write(int Menu, int Parameter, int Value, int dpos, out ECMPWriteResponse response)
        {
            // Wraps the integer in a ParameterValue and passes dpos on with it to the request.
            var data = new ParameterValue(Value);

            ECMPWriteRequest req = new ECMPWriteRequest(Menu, Parameter, data, dpos);

            ECMPUserResponse rawResp;
            var status = GetResponse(_mProtocol, _mAddress, req, out rawResp);

            if ((status == T_RESPONSE_STATUS.RESPONSE_OK) ||
                (status == T_RESPONSE_STATUS.RESPONSE_WARNING))
                response = (ECMPWriteResponse)rawResp;
            else
                response = null;
            return HandleResponse(status);
        }

        public T_RESPONSE_STATUS Write(int menu, int parameter, double value, out ECMPWriteResponse response)
        {
            var data = new ParameterValue();
            // Marks the value as floating-point data; dpos is fixed at 0 for this overload.
            data.DataType = ParameterValue.T_PARAMETER_ACCESS_DATA.PARAM_ACCESS_DATA_FLOATING;
            data.DOUBLEData = value;

            ECMPWriteRequest req = new ECMPWriteRequest(menu, parameter, data, 0);

            ECMPUserResponse rawResp;
            var status = GetResponse(_mProtocol, _mAddress, req, out rawResp);

            if ((status == T_RESPONSE_STATUS.RESPONSE_OK) ||
                (status == T_RESPONSE_STATUS.RESPONSE_WARNING))
                response = (ECMPWriteResponse)rawResp;
            else
                response = null;
            return HandleResponse(status);
        }

        public T_RESPONSE_STATUS Reset(int value, out ECMPResetResponse response)
        {
            // Casts the integer straight to ResetType; a C# enum cast accepts any int, so values
            // outside the named members are sent as they are.
            ECMPResetRequest req = new ECMPResetRequest((ResetType)value);

            ECMPUserResponse rawResp;
            var status = GetResponse(_mProtocol, _mAddress, req, out rawResp);

            if ((status == T_RESPONSE_STATUS.RESPONSE_OK) ||
                (status == T_RESPONSE_STATUS.RESPONSE_WARNING))
                response = (ECMPResetResponse)rawResp;
            else
                response = null;
            return HandleResponse(status);
        }

        /// <summary>
        /// Busy-waits while pumping Windows messages, with no sleep between checks. Zero or
        /// negative returns at once; 2 loops until the local clock passes the start time plus 2
        /// seconds.
        /// </summary>
        public static void WaitForSeconds(int seconds)
        {
            if (seconds > 0)
            {
                DateTime endTime = DateTime.Now.AddSeconds(seconds);

                while (DateTime.Now < endTime)
                    Application.DoEvents();
            }
        }

        /// <summary>
        /// Same wait measured in milliseconds; e.g. 250 loops until 250 ms past the start time on
        /// the local clock.
        /// </summary>
        public static void WaitForMilliseconds(int milliseconds)
        {
            if (milliseconds > 0)
            {
                DateTime endTime = DateTime.Now.AddMilliseconds(milliseconds);

                while (DateTime.Now < endTime)
                    Application.DoEvents();
            }
        }

        #endregion

        /// <summary>
        /// Disposes only _mComms; it does not call CmpOffline, so a registered CMP user stays
        /// registered unless CmpOffline was called first.
        /// </summary>
        public void Dispose()
        {
            if (_mComms != null)
                _mComms.Dispose();
        }
    }
}
