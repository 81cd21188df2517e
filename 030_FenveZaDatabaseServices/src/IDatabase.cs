/*
 * Defines the service operations for browsing device data on behalf of a client. Callers narrow
 * down in steps: families, then the products of a family, then the versions of a product. Each
 * step returns Classifier values that the next call takes as its argument. A version classifier
 * then selects a device's details, menu mappings, slots, units, menus, parameters and language
 * text. RefreshContent and DatabaseDirectory take only the client identifier.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace FenveZa.DatabaseServices
{
    [ServiceContract]
    public interface IDatabase
    {
        /// <summary>
        /// Every operation takes the client identifier as its first argument, so each result is
        /// scoped to that client.
        /// </summary>
        [OperationContract]
        IEnumerable<Classifier> GetFamilies(string clientId);

        [OperationContract]
        IEnumerable<Classifier> GetProducts(string clientId, Classifier family);

        [OperationContract]
        IEnumerable<Classifier> GetVersions(string clientId, Classifier product);

        [OperationContract]
        Device GetDevice(string clientId, Classifier version);

        [OperationContract]
        IEnumerable<MenuNumber> GetDeviceMenuMappings(string clientId, Classifier version);

        [OperationContract]
        IEnumerable<Slot> GetDeviceSlots(string clientId, Classifier version);

        [OperationContract]
        IEnumerable<ValueProperties> GetDeviceUnits(string clientId, Classifier version);

        /// <summary>
        /// Single-item lookups select their item by name, such as a mnemonic, group, menu or
        /// parameter, or by numeric id, such as a mode, region or model, within one version.
        /// </summary>
        [OperationContract]
        Mnemonics GetDeviceMnemonic(string clientId, Classifier version, string mnemonicName);

        [OperationContract]
        ValueProperties GetDeviceMode(string clientId, Classifier version, long id);

        [OperationContract]
        ValueProperties GetDeviceRegion(string clientId, Classifier version, long id);

        [OperationContract]
        ValueProperties GetDeviceModel(string clientId, Classifier version, long id);

        [OperationContract]
        Group GetDeviceGroup(string clientId, Classifier version, string groupName);

        /// <summary>
        /// Text is requested for a language code identifier with a start index and a count, so
        /// callers fetch a range of entries at a time.
        /// </summary>
        [OperationContract]
        IEnumerable<Text> GetLanguageText(string clientId, Classifier version, int lcid, int index, int count);

        [OperationContract]
        Menu GetMenu(string clientId, Classifier version,
            string menuName);

        [OperationContract]
        Parameter GetParameter(string clientId, Classifier version, 
            string menuName, string parameterName);

        /// <summary>
        /// Search takes a classifier, a menu name, a search string and a language code, and returns
        /// parameter references rather than full Parameter objects.
        /// </summary>
        [OperationContract]
        IEnumerable<ParameterReference> ParameterSearch(string clientId, Classifier classifier, 
            string menuName, string searchString, int lcid);

        /// <summary>
        /// Unlike the lookups, RefreshContent takes no classifier, so it works on the client as a
        /// whole.
        /// </summary>
        [OperationContract]
        void RefreshContent(string clientId);

        [OperationContract]
        string DatabaseDirectory(string clientId);

        /// <summary>
        /// Returns the value for PC communication of a parameter being read. Only 
        /// Menu numbers XX.000 to XX.099 inclusive are valid for PC comms.
        /// </summary>
        /// <param name="clientId">Device ID</param>
        /// <param name="version">Device version</param>
        /// <param name="iecParameterName">The menu.parameter pattern expected by ReadNumberEscaped</param>
        /// <returns>The PC value of the parameter or 0xFFFF if the menu.parameter is not valid.</returns>
        [OperationContract]
        uint GetMenuParam(string clientId, Classifier version, string iecParameterName);
    }
}
