/*
 * Turns open views into plain records that can be serialized, and groups them with the index of
 * the selected window. Each record keeps the view id and an object reference. For a slot option
 * that reference is the parent drive GUID plus the slot number; otherwise it is the GUID of the
 * shown object. Each record also keeps the view's arguments, with file objects reduced to their
 * paths. The parameterless constructors and settable properties let the JSON serializer rebuild
 * both types on load.
 */
using System;
using System.Collections.Generic;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Services.Files;
using FenveZa.Services.UI.Views;

namespace FenveZa.Virgo.Project.ProjectWorkspace.Serialization
{
    /// <summary>
    /// Represents a view that has an id that uniquely identifies it and a collection of parameters that is used to identify and restore device contexts for
    /// specific views like parameter listing and journals.
    /// </summary>
    public class WorkspaceViewJsonObject
    {
        /// <summary>
        /// The identifier of the last active view for the tab.
        /// </summary>
        public string ViewId { get; set; }

        /// <summary>
        /// The identifier of the associated object of the corresponding tab.
        /// </summary>
        public Guid AssociatedObjectId { get; set; }

        /// <summary>
        /// If device slot specified, the identifier of the associated slot object of the corresponding tab.
        /// </summary>
        public AssociatedSlotDevice AssociatedSlotObject { get; set; }

        /// <summary>
        ///     The dictionary of arguments that allows to customize the created view.
        /// </summary>
        public IDictionary<string, object> Arguments { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkspaceViewJsonObject"/> class.
        /// </summary>
        public WorkspaceViewJsonObject() { }
        /// <summary>
        ///   Initializes a new instance of the <see cref="WorkspaceViewJsonObject" /> class.
        /// </summary>
        /// <param name="view">The view.</param>
        public WorkspaceViewJsonObject(IView view)
        {
            // A host is replaced by the view it contains, so the id, object and arguments recorded
            // are those of the hosted view.
            if (view is IViewHost viewHost)
            {
                view = viewHost.HostedView;
            }
            ViewId = view.ViewInfo.ViewId;

            // An option whose parent drive is a CTItem is stored by drive GUID and slot number,
            // with AssociatedObjectId left empty. An option without such a parent falls through to
            // the else branch.
            if (view.AssociatedObject is IOption sensorOption
                && sensorOption.ParentDrive is CTItem parentDrive)
            {
                AssociatedSlotObject = new AssociatedSlotDevice(parentDrive.ObjectGuid, sensorOption.SlotNumber);
                AssociatedObjectId = Guid.Empty;
            }
            else
            {
                // Any associated object that is not a CTItem, null included, yields Guid.Empty.
                AssociatedObjectId = (view.AssociatedObject as CTItem)?.ObjectGuid ?? Guid.Empty;
            }

            // convert any files to file paths only so they will serialize correctly
            Arguments = new Dictionary<string, object>();
            if (view.Arguments != null)
            {
                foreach (var argument in view.Arguments)
                {
                    // A file object is stored as its FilePath string, so loading gives back the
                    // path text and not the file object. Other values are copied as they are. A
                    // repeated key would make Add throw.
                    if (argument.Value is IFileObject fileObject)
                    {
                        Arguments.Add(argument.Key, fileObject.FilePath);
                    }
                    else
                    {
                        Arguments.Add(argument.Key, argument.Value);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Contains a list of <see cref="IView"/> that are to be serialized/deserialized to/from a user prefs file.
    /// </summary>
    public class WorkspaceViewsJsonCollection
    {
        /// <summary>
        /// Gets or sets the index of the dock window that was active when views were last saved.
        /// </summary>
        /// <value>
        /// The dock window index of the last active window.
        /// </value>
        public int SelectedWindowIndex { get; set; }

        /// <summary>
        /// Gets or sets the tab/window views.
        /// </summary>
        /// <value>
        /// The tab views.
        /// </value>
        public IList<WorkspaceViewJsonObject> WorkspaceViews { get; set; } = new List<WorkspaceViewJsonObject>();

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkspaceViewsJsonCollection"/> class.
        /// </summary>
        public WorkspaceViewsJsonCollection() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkspaceViewsJsonCollection"/> class.
        /// </summary>
        /// <param name="views">The views.</param>
        /// <param name="selectedWindowIndex">Index of the selected window.</param>
        public WorkspaceViewsJsonCollection(IEnumerable<IView> views, int selectedWindowIndex)
        {
            // The index is stored as given and is not checked against the number of views. Views
            // are converted in enumeration order, so their positions in WorkspaceViews match the
            // input.
            SelectedWindowIndex = selectedWindowIndex;
            foreach (var view in views)
            {
                WorkspaceViews.Add(new WorkspaceViewJsonObject(view));
            }
        }
    }
}
