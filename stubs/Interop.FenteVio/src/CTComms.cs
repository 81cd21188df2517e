// Stand-in for the comms server's CMP interface (COM class CTComms of the FenteVio type library),
// which cannot be had. It keeps the server settings (KNM_PARAMETERS) and the per-user retry
// settings the eCMP layer reads; the CMP transports themselves (CTNet, serial, Modbus) are not
// available, so registering a CMP user and every CMP request answer KN_E_NO_KN_SERVICE.
namespace FenteVio
{
    public class CTComms
    {
        private static readonly object Sync = new object();
        private static KNM_PARAMETERS _parameters;

        /// <summary>Server version, 0x00MMmmpp; the stand-in reports 0.0.0.</summary>
        public int GetVersion() => 0;

        /// <summary>Number of retries set for a registered user (none in the stand-in).</summary>
        public int this[int userId] => 0;

        /// <summary>Period between retries set for a registered user, in ms (none in the stand-in).</summary>
        public int get_InterRetryPeriod(int userId) => 0;

        public enmKnReturnCodes GetParameters(ref KNM_PARAMETERS parameters)
        {
            lock (Sync)
            {
                parameters = _parameters;
            }
            return enmKnReturnCodes.KN_E_OK;
        }

        public enmKnReturnCodes SetParameters(ref KNM_PARAMETERS parameters)
        {
            lock (Sync)
            {
                _parameters = parameters;
            }
            return enmKnReturnCodes.KN_E_OK;
        }

        public int RegisterUser(int signalMethod, int windowHandle, int notifyMessage, string userName) => (int)enmKnReturnCodes.KN_E_NO_KN_SERVICE;

        public enmKnReturnCodes DeleteUser(int userId) => enmKnReturnCodes.KN_E_NotRegistered;

        public bool PollForResponse(int userId, out int responseUserId, out int statusCode)
        {
            responseUserId = userId;
            statusCode = (int)enmKnStatusCodes.KN_ST_NO_KN_SERVICE;
            return true;
        }

        public enmKnReturnCodes CheckNode(int userId, string address) => enmKnReturnCodes.KN_E_NO_KN_SERVICE;

        public enmKnReturnCodes DownLoad(int userId, string address, string sourceFile, string destinationFile) => enmKnReturnCodes.KN_E_NO_KN_SERVICE;

        public enmKnReturnCodes UpLoad(int userId, string address, string sourceFile, string destinationFile) => enmKnReturnCodes.KN_E_NO_KN_SERVICE;

        public enmKnReturnCodes ReadObject(int userId, string address, ref KNM_OBJ obj) => enmKnReturnCodes.KN_E_NO_KN_SERVICE;

        public enmKnReturnCodes WriteObject(int userId, string address, ref KNM_OBJ obj) => enmKnReturnCodes.KN_E_NO_KN_SERVICE;

        public enmKnReturnCodes ReadObjectList(int userId, string address, KNM_OBJ[] objects, int count) => enmKnReturnCodes.KN_E_NO_KN_SERVICE;

        public enmKnReturnCodes WriteObjectList(int userId, string address, KNM_OBJ[] objects, int count) => enmKnReturnCodes.KN_E_NO_KN_SERVICE;

        public KNM_OBJ get_ObjectListData(int userId, int index) => default(KNM_OBJ);

        public enmKnReturnCodes DPLRunControl(int userId, string address, int run) => enmKnReturnCodes.KN_E_NO_KN_SERVICE;
    }
}
