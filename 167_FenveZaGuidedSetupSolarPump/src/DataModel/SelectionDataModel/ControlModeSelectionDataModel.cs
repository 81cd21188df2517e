using System;
using System.Collections.Generic;
using FenveZa.GuidedSetup.SolarPump.Enums;
using FenveZa.GuidedSetup.SolarPump.Properties;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.DataModel.SelectionDataModel;
using NLog;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using FenveZa.Common.Utils;

namespace FenveZa.GuidedSetup.SolarPump.DataModel.SelectionDataModel
{
    /// <summary>
    /// Control Mode selection view model
    /// </summary>
    public sealed class ControlModeSelectionDataModel : SelectionDataModel<SolarPumpControlType>
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlModeSelectionDataModel"/> class.
        /// </summary>
        /// <param name="selectionType">The selection type.</param>
        /// <param name="selectionTypeMap">The mandatory setting per type map.</param>
        public ControlModeSelectionDataModel(SolarPumpControlType selectionType, Dictionary<SolarPumpControlType, bool> selectionTypeMap)
            : base(selectionType, Resources.ResourceManager, selectionTypeMap)
        {
        }

        /// <summary>
        /// Gets the image icon source.
        /// </summary>
        /// <value>The image icon source.</value>
        public override ImageSource ImageIcon
        {
            get
            {
                // Builds a name like /Assets/ followed by the type identifier and the enum value,
                // so each control type needs a matching PNG in the assembly.
                var absoluteUri = PackUriHelper.CreateAssemblyRelativeUri(string.Format("/Assets/{0}{1}.png", TypeIdentifier, SelectionControlType));
                try
                {
                    // A missing or bad image is logged and yields null, so the view shows no icon
                    // instead of throwing.
                    return new BitmapImage(absoluteUri);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.Message);
                    return null;
                }
            }
        }
    }
}
