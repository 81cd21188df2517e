/*
 * Base tree node that lists a device's tool views from given categories and keeps that list
 * current. The constructor satisfies imports, takes its text from the subclass's Label and builds
 * the children. For an IDeviceBase device, a change of the Mode property or a non-default online
 * state rebuilds the children. A view becomes a child only if its category is one of
 * CategoryNames, it reports itself applicable to the device, its compatible modes include the
 * device mode and its data mode fits the online state. Dispose detaches the event handlers.
 */
using System;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Core;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI;
using System.ComponentModel.Composition;

namespace FenveZa.Virgo.Project.Drives.Visual.Tools
{
    public abstract class ToolsVisualStructure : VisualStructure
    {
        protected IDevice _device;

        [Import("Virgo.Activity.Project.ViewManager")]
        protected IViewManager ViewManager;
        private string[] _categoryNames;

        /// <summary>
        /// Label, CategoryName and AddChildren are called from here, before a subclass constructor
        /// body runs, so overrides must not depend on fields that the subclass sets.
        /// </summary>
        protected ToolsVisualStructure(IDevice device)
        {
            IoC.SatisfyImports(this);

            _device = device;

            Text = Label;
            ToolTip = "";
            DataObject = null;
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("\\Images\\Setup.png");
            ExpandedImageUri = PackUriHelper.CreateAssemblyRelativeUri("\\Images\\Setup.png");

            AddChildren();

            if (_device as IDeviceBase != null)
            {
                ((IDeviceBase)_device).PropertyChanged += OnDevicePropertyChanged;
                _device.OnlineStateChanged += new OnlineStateChanged(OnDeviceOnlineStateChanged);
            }
        }

        protected abstract string Label { get; }

        protected string[] CategoryNames
        {
            get
            {
                // Splits once and caches the result: "Root.A;Root.B" gives two names, and later
                // changes to CategoryName are not seen.
                return _categoryNames ??
                    (_categoryNames = CategoryName.Split(new[] { ';' }));
            }
        }

        protected abstract string CategoryName { get; }

        private void OnDevicePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Mode")
            {
                RebuildChildren();
            }
        }

        private void OnDeviceOnlineStateChanged(object sender, OnlineState state)
        {
            // Any state other than the enum's default value triggers a rebuild.
            if (state != default(OnlineState))
            {
                RebuildChildren();
            }
        }

        /// <summary>
        /// Clears all children, including ones a subclass inserted, then lets AddChildren rebuild
        /// them.
        /// </summary>
        private void RebuildChildren()
        {
            Clear();
            AddChildren();
        }

        protected virtual void AddChildren()
        {
            foreach (var view in ViewManager.GetViewInfos<IProjectTreeView>(_device))
            {
                if (IsViewApplicable(view))
                {
                    AddChild(view);
                }
            }
        }

        private bool IsViewApplicable(IProjectTreeView view)
        {
            // Check if the view is required
            foreach (var category in CategoryNames)
            {
                // A view in any listed category is accepted only when it is an IDeviceViewInfo
                // that reports itself applicable for this device; other views are rejected.
                if (view.Category == category)
                {
                    if (view is IDeviceViewInfo &&
                        ((IDeviceViewInfo)view).IsViewApplicableForDevice(_device))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private void AddChild(IProjectTreeView view)
        {
            if (IsViewEnabled(view))
            {
                VisualStructure newVisualStructure;

                if (view is VisualStructure)
                {
                    // Selects a deep copy of the visual structure, 
                    // includes all the IProjectView
                    newVisualStructure = ((VisualStructure)view).Clone(true);
                }
                else
                {
                    newVisualStructure = new VisualStructure
                    {
                        Text = view.Text,
                        ImageUri = view.ImageUri,
                        ToolTip = view.ToolTip
                    };
                }

                // Overwrites the data object and image taken from the clone or copy, so every tool
                // child carries a ViewInfoContext for this device and shows no image.
                newVisualStructure.DataObject = new ViewInfoContext(view, _device);
                newVisualStructure.Index = view.CategoryIndex;
                newVisualStructure.ImageUri = null;

                InsertChild(newVisualStructure);
            }
        }

        private bool IsViewEnabled(IViewInfo view)
        {
            // Views that are not IDeviceViewInfo are not enabled.
            IDeviceViewInfo deviceView = view as IDeviceViewInfo;

            if (deviceView == null)
            {
                return false;
            }

            return IsViewEnabledForDriveMode(deviceView) &&
                   IsViewEnabledForDriveOnlineState(deviceView);
        }

        private bool IsViewEnabledForDriveMode(IDeviceViewInfo deviceViewInfo)
        {
            bool enabled = false;

            // A null mode list means the view works in every mode, whereas an empty list matches
            // none and disables the view.
            if (deviceViewInfo.CompatibleModes == null)
            {
                return true;
            }

            foreach (DeviceModes mode in deviceViewInfo.CompatibleModes)
            {
                // all modes option set
                if (mode == DeviceModes.All)
                {
                    enabled = true;
                    break;
                }
                // Compares the device's numeric mode value with the enum's integer value; a
                // DeviceModes.All entry anywhere in the list enables the view regardless of the
                // device mode.
                if (_device.Mode.Value == (int)mode)
                {
                    enabled = true;
                    break;
                }
            }

            return enabled;
        }

        private bool IsViewEnabledForDriveOnlineState(IDeviceViewInfo deviceViewInfo)
        {
            bool enabled = true;

            // Only two pairs disable a view: online with an offline-only view, and offline with an
            // online-only view; every other online state or data mode leaves it enabled.
            if (_device.OnlineState == OnlineState.Online && deviceViewInfo.DataMode == ViewDataMode.OfflineOnly)
            {
                enabled = false;
            }
            else if (_device.OnlineState == OnlineState.Offline && deviceViewInfo.DataMode == ViewDataMode.OnlineOnly)
            {
                enabled = false;
            }

            return enabled;
        }

        public override void Dispose()
        {
            // Detaches both handlers added by the constructor so device changes no longer rebuild
            // this node.
            if(_device != null)
            {
                ((IDeviceBase)_device).PropertyChanged -= OnDevicePropertyChanged;
                _device.OnlineStateChanged -= new OnlineStateChanged(OnDeviceOnlineStateChanged);
            }

            _device = null;
            
            base.Dispose();
        }
    }
}
