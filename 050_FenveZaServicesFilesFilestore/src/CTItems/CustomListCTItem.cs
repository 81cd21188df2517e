/*
 * Presents a file-backed custom list as a UI node. The VisualStructures getter builds its view
 * once, passing this item under "CustomList" and a device looked up from its parents, then caches
 * it in _vs. UpdateVisualStructure fills text, tooltip and image from FilePath, and does nothing
 * until _vs exists.
 */
using System.Collections.Generic;
using System.IO;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Core;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Services.Files.Extensions;
using FenveZa.Services.UI.Views;
using NLog;

namespace FenveZa.Services.Files.Filestore.CTItems
{
    internal class CustomListCTItem : FileCTItem
    {

        #region Properties

        internal IViewManager ViewManager
        {
            // Resolved on first read and cached, but a null lookup is retried on each later read.
            get { return _viewManager ?? (_viewManager = IoC.TryGetInstance<IViewManager>("Virgo.Activity.Project.ViewManager")); }
        }
        IViewManager _viewManager;
        #endregion

        public override VisualStructure VisualStructures
        {
            get
            {
                if (_vs != null) return _vs;
                Dictionary<string, object> data = new Dictionary<string, object>
                {
                    {"CustomList", this}
                };
                IViewInfo2 view = ViewManager.CreateViewInfo<IViewInfo2>("Virgo.UI.Views.Common.ParameterListings.Info", data);
                if (view != null)
                {
                    view.Device = CTItem.RecursiveParentLookup<IDevice>(this) as IDevice;
                }
                // A view that is not a VisualStructure leaves _vs null, so the getter returns null
                // and builds again on its next call.
                _vs = view as VisualStructure;
                if (_vs != null)
                {
                    _vs.DataObject = this;
                    UpdateVisualStructure();
                }
                return _vs;
            }
        }

        protected override void UpdateVisualStructure()
        {
            if (_vs != null)
            {
                FileInfo fileInfo = new FileInfo(FilePath);
                // Only the file name is shown, so "docs\list.xml" gives "list.xml".
                _vs.Text = fileInfo.Name;
                _vs.ToolTip = FilePath;
                if (ExtInfo != null)
                {
                    // Update Image.
                    IFileTypeExtensionInfo handler = ExtInfo.GetFileExtensionHandlerInfo(FilePath);
                    // With no handler for the extension, the image stays as it was.
                    if (handler != null)
                    {
                        _vs.ImageUri = handler.EnabledImageUri;
                    }
                }
            }
        }
    }
}
