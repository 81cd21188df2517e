/*
 * Models a discovered CANopen device and reads its list of fitted modules while it is being
 * constructed. The constructor passes 401 to the base constructor and then calls
 * PopulateModuleList. That method opens a blocking comms session and reads sub-index 0 of the
 * module list object to learn how many modules are fitted. It then reads sub-indices 1 up to that
 * count in one request. ModuleList exposes the collected values, and the list stays empty if any
 * step fails.
 */
using System.Collections.Generic;
using System.Linq;
using FenveZa.Connection;
using NLog;

namespace FenveZa.CommsServer
{
    /// <summary>
    ///     Discovered CAN Open device 401 (http://www.can-cia.org/index.php?id=101).
    /// </summary>
    /// <remarks>
    ///     Supports 401 identification and module discovery.
    /// </remarks>
    /// <seealso cref="FenveZa.CommsServer.DiscoveredCANOpenDevice" />
    public class DiscoveredCANOpenDevice401 : DiscoveredCANOpenDevice
    {
        /// <summary>
        /// Dictionary index of the module list object. Sub-index 0 holds the number of fitted
        /// modules, and sub-indices from 1 upward hold one entry per module.
        /// </summary>
        private const int ModuleListIndexId = 8224;

        /// <summary>
        ///     CANOpen DS-401 module list.
        /// </summary>
        private readonly List<uint> _modulelist;

        /// <summary>
        ///     Gets the number of fitted module parameter id.
        /// </summary>
        /// <value>
        /// The number of fitted module parameter id.
        /// </value>
        private static ParameterID NumberOfFittedModuleParameterId
        {
            get 
            {
                int index = ModuleListIndexId;
                return ParameterID.CANDictionaryObject(index, 0); 
            }
        }

        /// <summary>
        ///     Gets the modules enumeration.
        /// </summary>
        /// <value>
        ///     The module list.
        /// </value>
        public IEnumerable<uint> ModuleList
        {
            get
            {
                return _modulelist;
            }
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="DiscoveredCANOpenDevice401"/> class.
        /// </summary>
        /// <param name="TheProtocol">The protocol.</param>
        /// <param name="TheAddress">The address.</param>
        internal DiscoveredCANOpenDevice401(Protocol TheProtocol, CommsAddress TheAddress) : base(TheProtocol, TheAddress, 401)
        {
            // The list is created before PopulateModuleList runs, so ModuleList is never null even
            // when population returns early.
            _modulelist = new List<uint>();

            PopulateModuleList();
        }

        /// <summary>
        ///     Populates the module list.
        /// </summary>
        private void PopulateModuleList()
        {
            // Without an address or a protocol no session can be opened, so the device keeps an
            // empty module list.
            if (Address == null || Protocol == null)
            {
                return;
            }

            using (var comms = new BlockingCommsUser())
            {
                // The reads and the call to Stop run only when the session starts. The using block
                // disposes the session in every case.
                if (comms.Go(Protocol) == T_STATUS.OK)
                {
                    ECMPReadWithTypeResponse numberOfModules;
                    if (comms.ReadWithType(Address, new ECMPReadWithTypeRequest(NumberOfFittedModuleParameterId), out numberOfModules) ==
                        T_RESPONSE_STATUS.COMMS_OK)
                    {
                        if (numberOfModules != null && numberOfModules.ParameterValues.Any())
                        {
                            ParameterValueAndStatus numberOfModulesResult = numberOfModules.ParameterValues[0].ValueAndStatus;
                            if (numberOfModulesResult != null && numberOfModulesResult.OK)
                            {
                                uint numberFitted = numberOfModulesResult.Value.UINTData;
                                if (numberFitted > 0)
                                {
                                    var request = new List<ParameterID>();
                                    // Sub-indices run from 1 up to the count inclusive, so a count
                                    // of 3 requests sub-indices 1, 2 and 3 in a single read.
                                    for (int index = 1; index <= numberFitted; index++)
                                    {
                                        request.Add(ParameterID.CANDictionaryObject(ModuleListIndexId, index));
                                    }

                                    if (comms.ReadWithType(Address, new ECMPReadWithTypeRequest(request), out numberOfModules) ==
                                        T_RESPONSE_STATUS.COMMS_OK)
                                    {
                                        // Values are appended in the order the response lists
                                        // them, taking each one's UINTData.
                                        foreach (var parameterWithType in numberOfModules.ParameterValues)
                                        {
                                            _modulelist.Add(parameterWithType.ValueAndStatus.Value.UINTData);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    comms.Stop();
                }
            }
        }
    }
}
