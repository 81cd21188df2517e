/*
 * Lets the comms server exchange messages with drives behind a TwinCAT master over ADS. Transmit
 * hands the work to a background task, which looks up or reads the slave's Net Id, adds a vendor
 * and protocol header to the caller's bytes, sends them as one read-write and returns the reply
 * through the callback. A static dictionary shared by every engine instance caches each address's
 * Net Id. Start and Stop keep a shared count under the same lock, and Explore clears the cache
 * after each scan. Explore and the static name lookups read the master's configured-slave objects
 * to list matching drives and find their names.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using FenveZa.CommsServer;
using FenveZa.Connection;
using TwinCAT.Ads;

namespace FenveZa.Services.Connections.TwinCATADSSupport
{
    public class AdsProtocolEngine : ICustomProtocolEngine, IDisposable
    {
        static readonly int PORT_MASTER= 65535; // case 100023479 The port to use for all TwinCAT Master communications

        /// <summary>
        /// Sent as the first four bytes of every request and required in every reply; Explore also
        /// uses it to pick out matching slaves.
        /// </summary>
        static readonly uint VENDOR_ID_CT = 0xF9;
        static readonly UInt16 VENDOR_PROTOCOL_TYPE_CT_ECMP = 1; // ECAT Configurator Module for Drives

        static readonly uint IDXGRP_SDO_UPLOAD = 0xF302;
        static readonly uint IDXGRP_VOE_READWRITE = 0xF430;
        /// <summary>
        /// Added to an index offset to read a whole object in one go rather than a single subindex,
        /// as GetDriveIndexFromTwinCATMaster does.
        /// </summary>
        static readonly uint COE_COMPLETE_ACCESS_BIT = 0x0100;

        // Index Offset of the AoE Net Id Subindex = 0x01
        static readonly UInt32 IDXOFFS_COE_OBJ_SI_ETHERCAT_AOE_NET_ID = 0xF9200001;

        // Index Offset of Master Configured Address for Slave 1 Subindex = 0x001
        static readonly UInt32 IDXOFFS_COE_OBJ_MASTER_SLAVE1_ADDRESS = 0x80000001;

        // Index Offset of Master Configured Name for Slave 1 Subindex = 0x003
        static readonly UInt32 IDXOFFS_COE_OBJ_MASTER_SLAVE1_NAME = 0x80000003;

        // Index Offset of Master Configured Vendor Id for Slave 1 Subindex = 0x005
        static readonly UInt32 IDXOFFS_COE_OBJ_MASTER_SLAVE1_VENDOR_ID = 0x80000005;

        // Index Offset of Master Configured Slaves for Group 1 Subindex = 0x00
        static readonly UInt32 IDXOFFS_COE_OBJ_MASTER_CONFIGURED_SLAVES1 = 0xF0200000;

        // Shared between all engines
        static Dictionary<CommsAddress, string> SlaveAddressCache = new Dictionary<CommsAddress, string>();
        static int ReferenceCounter = 0;

        public static string StaticProtocolName
        {
            get { return "TwinCAT ADS"; }
        }

        public string ProtocolName
        {
            get { return StaticProtocolName; }
        }

        public static Guid StaticProtocolIdentifier
        {
            // Important that this is constant
            get { return new Guid("CBBB9375-5EB4-4E58-8AA7-C3017181D498"); }
        }

        public Guid ProtocolIdentifier
        {
            get { return StaticProtocolIdentifier; }
        }

        /// <summary>
        /// Always returns 0 and only raises the shared count; no connection is opened until
        /// Transmit runs.
        /// </summary>
        public int Start()
        {
            lock (SlaveAddressCache)
            {
                ReferenceCounter++;
            }
            return 0;
        }

        /// <summary>
        /// The cache is cleared only when Stop is called while the count is already zero. For
        /// example, after two Starts the third Stop clears it. Stop then blocks until the most
        /// recent transmit task finishes.
        /// </summary>
        public void Stop()
        {
            lock (SlaveAddressCache)
            {
                if (ReferenceCounter > 0)
                {
                    ReferenceCounter--;
                } 
                else
                {
                    SlaveAddressCache.Clear();
                }
            }

            if (_transmitTask != null)
            {
                if (!_transmitTask.IsCompleted)
                {
                    _transmitTask.Wait();
                }
            }
        }

        /// <summary>
        /// Each Transmit overwrites this field, so it holds only the latest task, and Stop waits on
        /// that task alone.
        /// </summary>
        private Task _transmitTask = null;
        /// <summary>
        /// Returns 0 at once without waiting. The outcome arrives later through responseCallback
        /// from a pool thread. The token source cancels after TimeoutMs, and that token is passed
        /// to the Net Id read and the message exchange.
        /// </summary>
        public int Transmit(CommsAddress Address, byte[] Data, int DataLength, int TimeoutMs, ResponseCallback responseCallback)
        {
            var timeoutCancellationTokenSource = new CancellationTokenSource(TimeoutMs);

            _transmitTask = Task.Run(() => TransmitTask(Address, Data, DataLength, TimeoutMs, responseCallback, timeoutCancellationTokenSource.Token),
                                    CancellationToken.None);

            return 0;
        }

        private static string CaptureAmsAddressString
        {
            get { return @"(\d{1,3}.\d{1,3}.\d{1,3}.\d{1,3}.\d{1,3}.\d{1,3}:\d{1,5})"; }
        }

        /// <summary>
        /// Every exit calls responseCallback exactly once, except when an exception is raised
        /// outside the guarded blocks. A token already cancelled by the time the task starts is
        /// reported as a timeout before any connection is made.
        /// </summary>
        private static async Task TransmitTask(CommsAddress Address, byte[] Data, int DataLength, int TimeoutMs, ResponseCallback responseCallback, CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                responseCallback(T_RESPONSE_STATUS.RESPONSE_TIMED_OUT, null);
                return;
            }

            String amsAddressString;
            bool isCached;

            lock (SlaveAddressCache)
            {
                isCached = SlaveAddressCache.TryGetValue(Address, out amsAddressString);
            }

            // On a cache miss, six raw bytes are read from the AoE Net Id object at Address's net
            // id and port, and each byte is written out in decimal. For example, bytes
            // 5,12,34,56,3,1 become "5.12.34.56.3.1".
            if (false == isCached)
            {
                AdsClient masterClient = null;
                try
                {
                    masterClient = new AdsClient();
                    try
                    {
                        masterClient.Connect(Address.TwinCATAdsAddress, Address.ADSPort);
                    }
                    catch (Exception e)
                    {
                        responseCallback(T_RESPONSE_STATUS.RESPONSE_TIMED_OUT, null);
                        return;
                    }

                    // Read the Net-ID of the slave
                    var errorCodeResult = await masterClient.ReadAnyAsync<byte[]>(IDXGRP_SDO_UPLOAD, IDXOFFS_COE_OBJ_SI_ETHERCAT_AOE_NET_ID, new int[]{6}, cancellationToken);

                    if (errorCodeResult.Failed)
                    {
                        CheckTwinCATErrorCode(errorCodeResult, responseCallback);
                        return;
                    }

                    byte[] idxext_value = errorCodeResult.Value;
                    amsAddressString = $"{idxext_value[0]}.{idxext_value[1]}.{idxext_value[2]}.{idxext_value[3]}.{idxext_value[4]}.{idxext_value[5]}";
                }
                catch (Exception e)
                {
                    responseCallback(T_RESPONSE_STATUS.RESPONSE_TIMED_OUT, null);
                    return;
                }
                finally
                {
                    masterClient?.Dispose();
                }

                // Another task may have cached the same address while this one awaited the read,
                // so the key is checked before Add, which would otherwise throw on a duplicate.
                lock (SlaveAddressCache)
                {
                    if (SlaveAddressCache.ContainsKey(Address) == false)
                    {
                        // Cache the Net-Id
                        SlaveAddressCache.Add(Address, amsAddressString);
                    }
                }
            }

            // Transmit an ECmp message to the slave
            using (AdsClient client = new AdsClient())
            {
                client.Timeout = TimeoutMs;
                // The resolved Net Id is paired with PORT_MASTER, not with the port held in
                // Address.
                AmsAddress ams = new AmsAddress(amsAddressString, PORT_MASTER);
                try
                {
                    client.Connect(ams);
                }
                catch (Exception e)
                {
                    responseCallback(T_RESPONSE_STATUS.RESPONSE_TIMED_OUT, null);
                    return;
                }

                // prepare the request
                List<byte> requestData = new List<byte>();
                // The request is 4 vendor-id bytes, then 2 protocol-type bytes, both in host byte
                // order from BitConverter, then the first DataLength bytes of Data. For example,
                // 10 data bytes give a 16-byte request. AsSpan throws if DataLength is larger than
                // Data.Length.
                requestData.AddRange(BitConverter.GetBytes(VENDOR_ID_CT));
                requestData.AddRange(BitConverter.GetBytes(VENDOR_PROTOCOL_TYPE_CT_ECMP));
                requestData.AddRange(Data.AsSpan<byte>(0, DataLength).ToArray());

                // send the message
                byte[] RspBuffer = new byte[1280];
                var readWriteTask = client.ReadWriteAsync(IDXGRP_VOE_READWRITE, 0, RspBuffer, requestData.ToArray(), cancellationToken);
                try
                {
                    await readWriteTask;
                }
                catch (Exception e)
                {
                    responseCallback(T_RESPONSE_STATUS.RESPONSE_TIMED_OUT, null);
                    return;
                }
                // The await above has already finished, so Result does not block.
                var errorCodeResult = readWriteTask.Result;

                if (errorCodeResult.Failed)
                {
                    CheckTwinCATErrorCode(errorCodeResult, responseCallback);
                    return;
                }

                // Check the response
                UInt32 vendorId = BitConverter.ToUInt32(RspBuffer, 0);
                UInt16 protocolType = BitConverter.ToUInt16(RspBuffer, 4);
                if (errorCodeResult.ReadBytes < 6 || vendorId != VENDOR_ID_CT || protocolType != VENDOR_PROTOCOL_TYPE_CT_ECMP)
                {
                    responseCallback(T_RESPONSE_STATUS.RESPONSE_RECEIVED_ERROR, null);
                    return;
                }

                // Strip off the header
                // Respond with OK and the data
                responseCallback(T_RESPONSE_STATUS.RESPONSE_OK, RspBuffer.AsSpan<byte>(6, errorCodeResult.ReadBytes - 6).ToArray());
            }
        }

        /// <summary>
        /// Throws ArgumentException unless the arguments are NetworkExplorerAdsArguments. Any
        /// exception after connecting ends the scan but keeps the drives already added. If nothing
        /// matches or the master cannot be reached, the list is empty.
        /// </summary>
        public IReadOnlyCollection<DiscoveredDrive> Explore(INetworkExplorerCustomArguments customArguments)
        {
            var results = new List<DiscoveredDrive>();
            AmsAddress ams;

            if (customArguments is NetworkExplorerAdsArguments customArgs)
            {
                ams = new AmsAddress(customArgs.AmsNetId, PORT_MASTER);
            }
            else
            {
                throw new ArgumentException("Custom Arguments invalid for ADS Protocol", "customArguments");
            }

            using (AdsClient masterClient = new AdsClient())
            {
                try
                {
                    masterClient.Connect(ams);

                    // check if we are connected to a TwinCAT Master
                    StateInfo state;
                    // The scan runs only if the state read succeeds, which confirms something is
                    // answering ADS at that Net Id.
                    var errorCode = masterClient.TryReadState(out state);
                    if (errorCode == AdsErrorCode.NoError)
                    {

                        var protocol = CommsServer.Protocol.CustomProtocol(AdsProtocolEngine.StaticProtocolIdentifier);
                        var numberOfSlaves = GetNumberOfConfiguredSlavesFromTwinCATMaster(masterClient);

                        // Scan all the configured slaves for devices of our vendor
                        for (int i = 0; i < numberOfSlaves; i++)
                        {
                            // check the vendor id
                            var vendorId = masterClient.ReadAny<UInt32>(IDXGRP_SDO_UPLOAD, IDXOFFS_COE_OBJ_MASTER_SLAVE1_VENDOR_ID + (UInt32)i * 0x00010000);

                            if (vendorId == AdsProtocolEngine.VENDOR_ID_CT)
                            {
                                // Get the ADS Port of the slave
                                var nodeAddress = masterClient.ReadAny<UInt16>(IDXGRP_SDO_UPLOAD, IDXOFFS_COE_OBJ_MASTER_SLAVE1_ADDRESS + (UInt32)i * 0x00010000);

                                // create the ADS Address of the slave
                                var commsAdsAddress = CommsAddress.CreateTwinCATADSAddress(ams.NetId.ToString(), nodeAddress, 0);

                                // Create the Discovered Drive
                                var discoveredDrive = new DiscoveredDrive(protocol, commsAdsAddress);

                                // See if we can retrieve the name of the slave from the master
                                try
                                {
                                    discoveredDrive.NameOnNetwork = GetDriveNameFromTwinCATMaster(masterClient, i);
                                }
                                catch (Exception ex)
                                {
                                    // Not really important
                                }

                                results.Add(discoveredDrive);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {

                }
            }

            // Case 100023479
            // Force a clear of the cache otherwise the GUI cannot connect
            // Its possible that the cache contains some old unused items from
            // a previous Discovery.
            lock (SlaveAddressCache)
            {
                // The scan may list drives whose cached Net Ids no longer apply, so the whole
                // cache is emptied and each drive's Net Id is read again on its next transmit.
                SlaveAddressCache.Clear();
            }

            return results;
        }

        /// <summary>
        /// Anything that is not a string leaves AmsNetId unset.
        /// </summary>
        public INetworkExplorerCustomArguments CreateNetworkArguments(object commsSettings)
        {
            var result = new NetworkExplorerAdsArguments();

            // Expect the commsSettings to be a string containing the AMS Net Id
            if (commsSettings is string settings)
            {
                result.AmsNetId = settings;
            }

            return result;
        }
        public void Dispose()
        {

        }

        /// <summary>
        /// The null test comes first so that TryParse is never handed a null address. The address
        /// must parse as an AMS address and also carry the TwinCAT ADS flag.
        /// </summary>
        public bool IsValidAddress(CommsAddress address)
        {
            AmsAddress ams;
            return (address.TwinCATAdsAddress != null &&
                    AmsAddress.TryParse(address.TwinCATAdsAddress, out ams) &&
                    address.IsTwinCATADSAddress == true);
        }

        /// <summary>
        /// Every branch, including the listed error codes and the default, reports
        /// RESPONSE_TIMED_OUT with no data, so callers see one status for any failed ADS result.
        /// </summary>
        private static void CheckTwinCATErrorCode(ResultAds errorCode, ResponseCallback responseCallback)
        {
            if ((int)errorCode.ErrorCode == 0x719 ||
                (int)errorCode.ErrorCode == 0x756 ||
                (int)errorCode.ErrorCode == 0x745)
            {
                responseCallback(T_RESPONSE_STATUS.RESPONSE_TIMED_OUT, null);
            }
            else if ((int)errorCode.ErrorCode == 0x712)
            {
                responseCallback(T_RESPONSE_STATUS.RESPONSE_TIMED_OUT, null);
            }
            else
            {
                switch (errorCode.ErrorCode)
                {
                    case AdsErrorCode.TargetMachineNotFound:
                        responseCallback(T_RESPONSE_STATUS.RESPONSE_TIMED_OUT, null);
                        break;
                    default:
                        responseCallback(T_RESPONSE_STATUS.RESPONSE_TIMED_OUT, null);
                        break;
                }
            }

        }

        /// <summary>
        /// Adds up subindex 0 of up to ten consecutive configured-slave objects. The first read
        /// that throws ends the loop and keeps the total so far, so instances holding 3 and 2
        /// slaves, followed by a failed read, give 5.
        /// </summary>
        private static UInt32 GetNumberOfConfiguredSlavesFromTwinCATMaster(AdsClient masterClient)
        {
            UInt32 result = 0;
            try
            {
                for (int i = 0; i < 10; i++)
                {
                    // get the number of slaves configured in this master instance
                    UInt16 numberOfSlavesInInstance = masterClient.ReadAny<UInt16>(IDXGRP_SDO_UPLOAD, IDXOFFS_COE_OBJ_MASTER_CONFIGURED_SLAVES1 + (UInt32)i * 0x00010000);
                    result += numberOfSlavesInInstance;
                }
            }
            catch (Exception ex)
            {

            }
            return result;
        }

        /// <summary>
        /// Reads each instance's slave list in full and looks for an entry equal to
        /// address.ADSPort. The position found is instance * 128 + entry, so the fourth entry of
        /// instance 1 gives 131. Returns -1 if no entry matches, if a read returns nothing or if an
        /// exception is raised.
        /// </summary>
        private static int GetDriveIndexFromTwinCATMaster(AdsClient masterClient, CommsAddress address)
        {
            int result = -1;

            try
            {
                for (int i = 0; i < 10; i++)
                {
                    // get the number of slaves configured in this master instance
                    Memory<byte> readBuffer = new byte[128 * 2 + 2];  // (128 slaves max/instance) * (2 bytes/slave) + header
                    UInt32 IndexOffset = IDXOFFS_COE_OBJ_MASTER_CONFIGURED_SLAVES1 + (UInt32)i * 0x00010000 + COE_COMPLETE_ACCESS_BIT;

                    int numberOfBytes = masterClient.Read(IDXGRP_SDO_UPLOAD, IndexOffset, readBuffer);
                    if (numberOfBytes <= 0)
                    {
                        // Read has failed. We have probably reached our limit number of configured slaves.
                        break;
                    }

                    // The first two bytes are skipped as a header. The remaining bytes are read in
                    // place as 16-bit values in host byte order.
                    var AddressInstanceSpan = MemoryMarshal.Cast<byte, UInt16>(readBuffer.Span.Slice(2, numberOfBytes - 2));
                    for (int x = 0; x < AddressInstanceSpan.Length; x++)
                    {
                        if (AddressInstanceSpan[x] == address.ADSPort)
                        {
                            result = (i * 128) + x;
                            return result;
                        }
                    }

                }
            }
            catch (Exception ex)
            {

            }

            return result;
        }

        /// <summary>
        /// Gives the same index as GetDriveIndexFromTwinCATMaster but reads asynchronously and
        /// copies each 16-bit entry out through BitConverter. ConfigureAwait(false) keeps the
        /// continuations off the caller's context.
        /// </summary>
        private static async Task<int> GetDriveIndexFromTwinCATMasterAsync(AdsClient masterClient, CommsAddress address)
        {
            int DriveIndex = -1;

            try
            {
                for (int MasterInstance = 0; MasterInstance < 10; MasterInstance++)
                {
                    // get the number of slaves configured in this master instance
                    Memory<byte> readBuffer = new byte[128 * 2 + 2];  // (128 slaves max/instance) * (2 bytes/slave) + header
                    UInt32 IndexOffset = IDXOFFS_COE_OBJ_MASTER_CONFIGURED_SLAVES1 + (UInt32)MasterInstance * 0x00010000 + COE_COMPLETE_ACCESS_BIT;

                    var resultReadBytes = await masterClient.ReadAsync(IDXGRP_SDO_UPLOAD, IndexOffset, readBuffer, System.Threading.CancellationToken.None).ConfigureAwait(false);
                    
                    int numberOfBytes = resultReadBytes.ReadBytes;

                    if (numberOfBytes <= 0)
                    {
                        // Read has failed. We have probably reached our limit number of configured slaves.
                        break;
                    }

                    UInt16[] data = new UInt16[numberOfBytes / 2 - 1];
                    for (int x = 0; x < data.Length; x++)
                    {
                        data[x] = BitConverter.ToUInt16(readBuffer.Slice(2 + x * 2, 2).ToArray(),0);
                    }

                    for (int x = 0; x < data.Length; x++)
                    {
                        if (data[x] == address.ADSPort)
                        {
                            DriveIndex = MasterInstance * 128 + x;
                            return DriveIndex;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }

            return DriveIndex;
        }

        /// <summary>
        /// Reads 32 bytes as UTF-8 from subindex 3 of object 0x8000 + driveIndex and strips
        /// trailing NUL padding. Any failure gives an empty string, which is why the caller in
        /// Explore can ignore errors.
        /// </summary>
        private static string GetDriveNameFromTwinCATMaster(AdsClient masterClient, int driveIndex)
        {
            string result = string.Empty;

            try
            {
                result = masterClient.ReadAnyString(IDXGRP_SDO_UPLOAD, IDXOFFS_COE_OBJ_MASTER_SLAVE1_NAME + (UInt32)driveIndex * 0x00010000, 32, Encoding.UTF8).TrimEnd('\0');
            }
            catch (Exception ex)
            {
            }

            return result;
        }
        /// <summary>
        /// Returns an empty string for non-ADS addresses, for failed connections and for drives not
        /// found in the master's lists. It connects to PORT_MASTER because address.ADSPort holds
        /// the slave's node address, which is needed only to search the lists.
        /// </summary>
        public static string GetDriveNameFromTwinCATMaster(CommsAddress address)
        {
            string result = string.Empty;

            if (address.Protocol != Connection.Protocol.TWINCAT_ADS)
            {
                return result;
            }

            try
            {
                using (AdsClient masterClient = new AdsClient())
                {
                    masterClient.Connect(address.TwinCATAdsAddress, PORT_MASTER);

                    var driveIndex = AdsProtocolEngine.GetDriveIndexFromTwinCATMaster(masterClient, address);
                    if (driveIndex >= 0)
                    {
                        result = GetDriveNameFromTwinCATMaster(masterClient, driveIndex);
                    }
                }
            }
            catch (Exception ex)
            {

            }

            return result;
        }

        private static async Task<String> GetDriveNameFromTwinCATMasterAsync(AdsClient masterClient, int driveIndex)
        {
            string driveName = string.Empty;

            try
            {
                var readResult = await masterClient.ReadAnyStringAsync(IDXGRP_SDO_UPLOAD, IDXOFFS_COE_OBJ_MASTER_SLAVE1_NAME + (UInt32)driveIndex * 0x00010000, 32, Encoding.UTF8, System.Threading.CancellationToken.None).ConfigureAwait(false);
                // A failed read leaves the name empty rather than throwing.
                if (readResult.Succeeded)
                {
                    driveName = (readResult.Value as string).TrimEnd('\0');
                }
            }
            catch (Exception ex)
            {
            }

            return driveName;
        }
        /// <summary>
        /// Async counterpart of the lookup above with the same empty-string results. It awaits
        /// without capturing the caller's context.
        /// </summary>
        public static async Task<String> GetDriveNameFromTwinCATMasterAsync(CommsAddress address)
        {
            String driveName = String.Empty;

            if (address.Protocol != Connection.Protocol.TWINCAT_ADS)
            {
                return driveName;
            }

            try
            {
                using (AdsClient masterClient = new AdsClient())
                {
                    masterClient.Connect(address.TwinCATAdsAddress, PORT_MASTER);

                    var driveIndex = await AdsProtocolEngine.GetDriveIndexFromTwinCATMasterAsync(masterClient, address).ConfigureAwait(false);
                    if (driveIndex >= 0)
                    {
                        driveName = await GetDriveNameFromTwinCATMasterAsync(masterClient, driveIndex).ConfigureAwait(false);
                    }
                }
            }
            catch (Exception ex)
            {

            }

            return driveName;
        }
    }
}
