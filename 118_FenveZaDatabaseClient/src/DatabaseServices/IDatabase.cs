namespace FenveZa.DatabaseClient.DatabaseServices
{
    using System;
    using System.ServiceModel;
    using FenveZa.DatabaseClient;

    /// <summary>
    /// Defines the services supplied by the database.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="DatabaseServices.IDatabase")]
    public interface IDatabase
    {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDatabase/GetFamilies", ReplyAction="http://tempuri.org/IDatabase/GetFamiliesResponse")]
        FenveZa.DatabaseClient.DatabaseServices.Classifier[] GetFamilies(string clientId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDatabase/GetProducts", ReplyAction="http://tempuri.org/IDatabase/GetProductsResponse")]
        FenveZa.DatabaseClient.DatabaseServices.Classifier[] GetProducts(string clientId, FenveZa.DatabaseClient.DatabaseServices.Classifier family);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDatabase/GetVersions", ReplyAction="http://tempuri.org/IDatabase/GetVersionsResponse")]
        FenveZa.DatabaseClient.DatabaseServices.Classifier[] GetVersions(string clientId, FenveZa.DatabaseClient.DatabaseServices.Classifier product);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDatabase/GetDevice", ReplyAction="http://tempuri.org/IDatabase/GetDeviceResponse")]
        FenveZa.DatabaseClient.DatabaseServices.Device GetDevice(string clientId, FenveZa.DatabaseClient.DatabaseServices.Classifier version);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDatabase/GetDeviceMenuMappings", ReplyAction="http://tempuri.org/IDatabase/GetDeviceMenuMappingsResponse")]
        FenveZa.DatabaseClient.DatabaseServices.MenuNumber[] GetDeviceMenuMappings(string clientId, FenveZa.DatabaseClient.DatabaseServices.Classifier version);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDatabase/GetDeviceSlots", ReplyAction="http://tempuri.org/IDatabase/GetDeviceSlotsResponse")]
        FenveZa.DatabaseClient.DatabaseServices.Slot[] GetDeviceSlots(string clientId, FenveZa.DatabaseClient.DatabaseServices.Classifier version);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDatabase/GetDeviceUnits", ReplyAction="http://tempuri.org/IDatabase/GetDeviceUnitsResponse")]
        FenveZa.DatabaseClient.DatabaseServices.ValueProperties[] GetDeviceUnits(string clientId, FenveZa.DatabaseClient.DatabaseServices.Classifier version);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDatabase/GetDeviceMnemonic", ReplyAction="http://tempuri.org/IDatabase/GetDeviceMnemonicResponse")]
        FenveZa.DatabaseClient.DatabaseServices.Mnemonics GetDeviceMnemonic(string clientId, FenveZa.DatabaseClient.DatabaseServices.Classifier version, string mnemonicName);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDatabase/GetDeviceMode", ReplyAction="http://tempuri.org/IDatabase/GetDeviceModeResponse")]
        FenveZa.DatabaseClient.DatabaseServices.ValueProperties GetDeviceMode(string clientId, FenveZa.DatabaseClient.DatabaseServices.Classifier version, System.Int64 id);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDatabase/GetDeviceRegion", ReplyAction="http://tempuri.org/IDatabase/GetDeviceRegionResponse")]
        FenveZa.DatabaseClient.DatabaseServices.ValueProperties GetDeviceRegion(string clientId, FenveZa.DatabaseClient.DatabaseServices.Classifier version, System.Int64 id);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDatabase/GetDeviceModel", ReplyAction="http://tempuri.org/IDatabase/GetDeviceModelResponse")]
        FenveZa.DatabaseClient.DatabaseServices.ValueProperties GetDeviceModel(string clientId, FenveZa.DatabaseClient.DatabaseServices.Classifier version, System.Int64 id);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDatabase/GetDeviceGroup", ReplyAction="http://tempuri.org/IDatabase/GetDeviceGroupResponse")]
        FenveZa.DatabaseClient.DatabaseServices.Group GetDeviceGroup(string clientId, FenveZa.DatabaseClient.DatabaseServices.Classifier version, string groupName);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDatabase/GetLanguageText", ReplyAction="http://tempuri.org/IDatabase/GetLanguageTextResponse")]
        FenveZa.DatabaseClient.DatabaseServices.Text[] GetLanguageText(string clientId, FenveZa.DatabaseClient.DatabaseServices.Classifier version, int lcid, int index, int count);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDatabase/GetMenu", ReplyAction="http://tempuri.org/IDatabase/GetMenuResponse")]
        FenveZa.DatabaseClient.DatabaseServices.Menu GetMenu(string clientId, FenveZa.DatabaseClient.DatabaseServices.Classifier version, string menuName);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDatabase/GetParameter", ReplyAction="http://tempuri.org/IDatabase/GetParameterResponse")]
        FenveZa.DatabaseClient.DatabaseServices.Parameter GetParameter(string clientId, FenveZa.DatabaseClient.DatabaseServices.Classifier version, string menuName, string parameterName);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDatabase/ParameterSearch", ReplyAction="http://tempuri.org/IDatabase/ParameterSearchResponse")]
        FenveZa.DatabaseClient.DatabaseServices.ParameterReference[] ParameterSearch(string clientId, FenveZa.DatabaseClient.DatabaseServices.Classifier classifier, string menuName, string searchString, int lcid);

        /// <summary>
        /// Reloads the database information for all classifiers.
        /// Returns after operation is complete.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDatabase/RefreshContent", ReplyAction="http://tempuri.org/IDatabase/RefreshContentResponse")]
        void RefreshContent(string clientId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDatabase/DatabaseDirectory", ReplyAction="http://tempuri.org/IDatabase/DatabaseDirectoryResponse")]
        string DatabaseDirectory(string clientId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDatabase/GetMenuParam", ReplyAction="http://tempuri.org/IDatabase/GetMenuParamResponse")]
        uint GetMenuParam(string clientId, FenveZa.DatabaseClient.DatabaseServices.Classifier version, string iecParameterName);
    }

}
