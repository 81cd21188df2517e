using System;

using FenveZa.Common.Utils;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;

using Products = FenveZa.Devices.Products;

namespace FenveZa.MotorAndFeedbackSetup
{
    using Strings = FenveZa.MotorAndFeedbackSetup.Properties.Strings;

    /// <summary>
    ///      View descriptor for the Motor and Feedback Setup.
    /// </summary>
    [ConnectViewExport]
    public class HeliumMotorAndFeedbackSetupViewDescriptor : IConnectViewDescriptor
    {
        /// <summary>
        ///     Identifier of the view.
        /// </summary>
        public string Identifier => $"HELIUM_{typeof(Views.MotorAndFeedbackSetupView).FullName}";

        /// <summary>
        ///     Title of the connect view.
        /// </summary>
        public string Title => Strings.HeliumMotorAndFeedbackSetup_ViewTitle;

        /// <summary>
        ///     Tooltip of the connect view.
        /// </summary>
        public string Tooltip => Strings.HeliumMotorAndFeedbackSetup_ViewToolTip;

        /// <summary>
        ///     Description of the connect view.
        /// </summary>
        public string Description => Strings.HeliumMotorAndFeedbackSetup_ViewDescription;

        /// <summary>
        ///     Image URI of the Connect view.
        /// </summary>
        /// <remarks>
        ///     The referenced image must be a Pack URI to the image.  If external, the external referencing assembly must be a ResourceDictionary 
        ///     file in <c>Themes/v#.#</c> folder where <c>#.#</c> represents Connect's major and minor version numbers.
        /// </remarks>
        public Uri ImageUri => PackUriHelper.CreateAssemblyRelativeUri("/Assets/ViewIcon.png");

        /// <summary>
        ///     Category for the Connect View.
        /// </summary>
        public ConnectViewCategory ViewCategory => ConnectViewCategory.Tools;

        /// <summary>
        ///     Always show this view second in the category.
        /// </summary>
        public int CategoryIndex => 1;

        /// <summary>
        /// The list of devices that support this product.
        /// </summary>
        public int[] SupportedDevices { get; }

        /// <summary>
        ///     Categories to which this view belongs.
        /// </summary>
        public System.Collections.Generic.IEnumerable<string> CompatibleModes => null;

        /// <summary>
        ///     Classification of the view's data mode.
        /// </summary>
        public ViewDataMode DataMode => ViewDataMode.Data;

        /// <summary> Checks if the view is applicable for the specified device. </summary>
        /// <param name="deviceConfig"> The Device to check. </param>
        /// <returns> True if the view is applicable for the specified device. False otherwise. </returns>
        public bool IsViewApplicableForDevice(IDeviceConfiguration deviceConfig) => ViewApplicableForDevice(deviceConfig);

        /// <summary>
        ///     Defines that the header for this view is visible.
        /// </summary>
        public ViewHeaderStyle HeaderStyle => ViewHeaderStyle.Visible;

        /// <summary>
        ///     The Type of this view.
        /// </summary>
        public Type TheView => typeof(FenveZa.MotorAndFeedbackSetup.Views.MotorAndFeedbackSetupView);

        /// <summary>
        /// Helper check if this view should show on the supplied device. This facilitates other views sharing this behaviour.
        /// </summary>
        /// <param name="deviceConfig"></param>
        /// <returns></returns>
        public bool ViewApplicableForDevice(IDeviceConfiguration deviceConfig)
        {
            // A null configuration is treated as not applicable rather than an error, so callers
            // can pass an unresolved device and simply get the view hidden.
            if (deviceConfig is null) return false;
            // The decision rests only on the device's Classifier; the argument 512 is handed to
            // Products.IsOneOf as the single accepted value, so the view appears for that one
            // family and no other. Because IsViewApplicableForDevice forwards here, other views
            // that call this public helper share exactly the same rule, and changing the value
            // changes them all together.
            return Products.IsOneOf(deviceConfig.Classifier, 512);
        }
    }
}
