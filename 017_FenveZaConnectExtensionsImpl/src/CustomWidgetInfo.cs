using FenveZa.Services.UI.Views;


namespace FenveZa.Connect.Extensions.Impl
{
    /// <summary>
    /// Descripteur des widgets d'extensions
    /// </summary>
    class CustomWidgetInfo : CustomViewInfo, IDeviceWidgetViewInfo
    {
        /// <summary>
        /// Nom du groupe associé
        /// </summary>
        public string GroupName { get; internal set; }


        /// <summary>
        /// Widget-specific data such as GroupName is set by FromViewDescriptor after construction,
        /// not here.
        /// </summary>
        internal CustomWidgetInfo(IConnectWidgetDescriptor wvi) : base(wvi)
        {
        }

    }
}
