/*
 * Supplies the selectable item for one control type, passing the project's resource manager and
 * the control-type flag table to the generic selection base. The icon is loaded from an
 * assembly-relative PNG whose name joins TypeIdentifier and SelectionControlType. If that load
 * fails, the error is logged and no image is returned rather than an exception being thrown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using FenveZa.Common.Utils;
using FenveZa.GuidedSetup.PlcControlledMotion.Enums;
using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.DataModel.SelectionDataModel;
using NLog;

namespace FenveZa.GuidedSetup.PlcControlledMotion.DataModel.SelectionDataModel
{
    public sealed class ControlTypeSelectionDataModel : SelectionDataModel<ControlType>
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public ControlTypeSelectionDataModel(ControlType selectionType, Dictionary<ControlType, bool> selectionTypeMap)
            : base(selectionType, Resources.ResourceManager, selectionTypeMap)
        {
            // do nothing
        }

        public override ImageSource ImageIcon
        {
            get
            {
                // The URI is built on every read, so each access creates a new BitmapImage instead
                // of reusing one.
                var imagePathSource = PackUriHelper.CreateAssemblyRelativeUri($"/Assets/{TypeIdentifier}{SelectionControlType}.png");
                try
                {
                    return new BitmapImage(imagePathSource);
                }
                catch (Exception exception)
                {
                    // Only the message is logged, and callers receive null, so bindings must
                    // tolerate a missing icon.
                    Logger.Error(exception.Message);
                    return null;
                }
            }
        }
    }
}
