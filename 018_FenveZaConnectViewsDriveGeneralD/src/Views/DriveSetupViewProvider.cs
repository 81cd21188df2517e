/*
 * Builds drive setup view models on request without advertising any view infos of its own.
 * CreateView copies the given info, associated object and arguments into a new
 * DriveSetupViewModel. The new view reaches callers only through the ViewCreated event, so a
 * consumer has to subscribe before calling CreateView.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

using FenveZa.Connect.Views.Drive.General.DriveSetup.ViewModels;

using FenveZa.Services.UI.Views;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup.Views
{
    [Export(typeof(IViewProvider))]
    [Export(typeof(IViewProvider2))]
    public partial class DriveSetupViewProvider : IViewProvider2, IViewProvider
    {
        public string ProviderName
        {
            get
            {
                return "Connect.DriveSetupViewProvider";
            }
        }

        public void Initialise<TViewInfo>() where TViewInfo : IViewInfo
        {
            
        }

        public IEnumerable<IViewInfo> Views
        { 
            get
            {
                // Because this is always empty, GetViewInfos also yields nothing for any
                // TViewInfo.
                return Enumerable.Empty<IViewInfo>();
            }
        }

        public IEnumerable<TViewInfo> GetViewInfos<TViewInfo>() where TViewInfo : IViewInfo
        {
            return Views.OfType<TViewInfo>();
        }

        public void CreateView(IViewInfo info, object associatedObject, IDictionary<string, object> arguments = null)
        {
            var view = new DriveSetupViewModel();
            view.ViewInfo = info;
            view.AssociatedObject = associatedObject;
            if (arguments != null)
            {
                foreach (var arg in arguments)
                {
                    // Indexer assignment lets a later key overwrite a value already present in
                    // Arguments instead of throwing.
                    view.Arguments[arg.Key] = arg.Value;
                }
            }

            // CreateView returns nothing, so if no handler is attached the new view model is
            // simply dropped.
            ViewCreated?.Invoke(this, new ViewEventArgs(view));
        }

        public void ReleaseView(IView view)
        {
            
        }

        public event EventHandler<ViewInfoEventArgs> ViewAdded;
        public event EventHandler<ViewInfoEventArgs> ViewRemoved;
        public event EventHandler<ViewEventArgs> ViewCreated;
    }
}
