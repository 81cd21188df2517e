#region Using Directives
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using NLog;

#endregion

namespace FenveZa.ActivityShell.UI.VisualStructure
{
    /// <summary>
    /// A tree node that is also the list of its own children. Property changes and collection
    /// changes arrive through the same PropertyChanged event, since ObservableCollection raises
    /// Count and Item[] there too.
    /// </summary>
    public class VisualStructure : ObservableCollection<VisualStructure>, INotifyPropertyChanged, IDisposable
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private bool _active;
        private Uri _expandedImageUri;
        private Uri _imageUri;
        private string _text = "";
        private object _tooltip = "";
        private bool _isEnabled = true;
        private bool _isExpanded;
        private bool _isSelected;
        private bool _isVisible = true;
        private List<StatusIndicator> _statusIndicators;
        private Uri[] _overlayIcons;
        private int _overlayIconIndex;
        private object _dataObject;

        public VisualStructure()
        {
            _statusIndicators = new List<StatusIndicator>();
            _isVisible = true;
        }

        /// <summary>
        ///     Gets or sets an id that should uniquely identify this VisualStructure.
        /// </summary>
        /// <remarks>
        ///     For example, for objects that relate to Drive Nodes, this will be a xpath to that node.
        /// </remarks>
        public string ID { get; set; }

        private int _index;
        /// <summary>
        /// Read only when InsertChild places this node; changing it later does not reorder the
        /// parent's children.
        /// </summary>
        public int Index
        {
            get { return _index; }
            set
            {
                // Like the other setters here, this raises PropertyChanged even when the value is
                // unchanged.
                _index = value;
                RaisePropertyChanged("Index");
            }
        }

        /// <summary>
        ///     Gets or sets the standard Icon for this VisualStructure.
        /// </summary>
        /// <remarks>
        ///     VisualStructure creators usually set this directly, then set ExpandedImageUri isn't. This way when you don't
        ///     specify
        ///     (or need) an expanded image for a group, it is automatically populated from this ImageUri. Therefore Xaml can also
        ///     use
        ///     just one binding for ExpandedImageUri which is still robust to different actual image setups.
        /// </remarks>
        public Uri ImageUri
        {
            get { return _imageUri; }
            set
            {
                // Only ImageUri is announced, even while ExpandedImageUri falls back to this
                // value.
                _imageUri = value;
                RaisePropertyChanged("ImageUri");
            }
        }

        /// <summary>
        ///     Gets or sets the image shown on this VisualStructure when it is expanded. If this is not set, it will default to
        ///     ImageUri.
        /// </summary>
        /// <remarks>
        ///     For example, it may be used when displaying branches in a drive in the shell tree.
        /// </remarks>
        public Uri ExpandedImageUri
        {
            // Assigning null brings back the ImageUri fallback.
            get { return _expandedImageUri ?? _imageUri; }
            set
            {
                _expandedImageUri = value;
                RaisePropertyChanged("ExpandedImageUri");
            }
        }

        public virtual string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                RaisePropertyChanged("Text");
            }
        }

        /// <summary>
        ///     Gets or sets the tooltip for this item when viewed.
        /// </summary>
        /// <remarks>
        ///     The tooltip can take several forms. The below table shows the pattern used in identifying the intended tooltip
        ///     rendering.
        ///     In general, nothing is done to resolve the tooltip, beyond assigning it to the ToolTip property of a UI
        ///     Control. The backing string and style is loaded in XAML. For this reason it is recommended to use
        ///     <see cref="FenveZa.ActivityShell.UI.BindingReferenceField" /> extension to enable the appending of the
        ///     .Description/.StyleKey.
        ///     <table border="2" width="100%">
        ///         <tr>
        ///             <td align="center" colspan="2">
        ///                 <font size="+1">
        ///                     <h2>
        ///                         <strong>
        ///                             ToolTip Value
        ///                         </strong>
        ///                     </h2>
        ///                 </font>
        ///             </td>
        ///         </tr>
        ///         <tr>
        ///             <th rowspan="2">Toolip source is String or String Resource</th>
        ///             <td>Tooltip.Description is set. No Text</td>
        ///         </tr>
        ///         <tr>
        ///             <td>
        ///                 Tooltip.Description is set. Text is set.<br />
        ///                 <small>
        ///                     (Text appears in the Tooltip instead of the Description.)
        ///                 </small>
        ///             </td>
        ///         </tr>
        ///         <tr>
        ///             <th rowspan="3">Tooltip source is a Resource Dictionary</th>
        ///             <td>Tooltip.Style is set. No Text</td>
        ///         </tr>
        ///         <tr>
        ///             <td>
        ///                 Tooltip.Style is set. Text is set and appears in the Tooltip.<br />
        ///                 <small>
        ///                     (Text appears in the Tooltip instead of the style. This is unexpected, and the reason
        ///                     e is so important when using this feature.)
        ///                 </small>
        ///             </td>
        ///         </tr>
        ///         <tr>
        ///             <td>
        ///                 Tooltip.Style is set. Text is set and retrieved from the Style. An element which must be called 'ContentPanel' must
        ///                 be <br />
        ///                 present and and not nested within any other child element of the template of
        ///                 the style. The Text will be retrieved from the first <b>Run</b> element in the style <br />
        ///                 <small>
        ///                     (When the style is defined with a content panel with only one run contained
        ///                     within, the text may be defined as part of the style. In this scenario it is very useful to
        ///                     System.Composite as it means text defined with the style does not require translation.)
        ///                 </small>
        ///             </td>
        ///         </tr>
        ///     </table>
        /// </remarks>
        public object ToolTip
        {
            get { return _tooltip; }
            set
            {
                _tooltip = value;
                RaisePropertyChanged("ToolTip");
            }
        }

        public List<StatusIndicator> StatusIndicators
        {
            // Replacing the list, or changing its contents, raises no notification.
            get { return _statusIndicators; }
            set { _statusIndicators = value; }
        }

        public Uri[] OverlayIcons
        {
            get { return _overlayIcons; }
            set
            {
                _overlayIcons = value;
                RaisePropertyChanged("OverlayIcons");
            }
        }

        public int OverlayIconIndex
        {
            get { return _overlayIconIndex; }
            set
            {
                _overlayIconIndex = value;
                RaisePropertyChanged("OverlayIconIndex");
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }

        public bool Active
        {
            get { return _active; }
            set
            {
                _active = value;
                RaisePropertyChanged("Active");
            }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                RaisePropertyChanged("IsExpanded");
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                Logger.Trace("Setting IsSelected to {0} for '{1}'", value, Text);
                RaisePropertyChanged("IsSelected");
            }
        }

        public object DataObject
        {
            get { return _dataObject; }
            set
            {
                _dataObject = value;
                RaisePropertyChanged("DataObject");
            }
        }

        public VisualStructure Parent { get; private set; }

        public bool ForceCommandExecuteOnDoubleClick { get; set; }

        /// <summary>
        /// Keeps children ordered by Index. The child goes before the first sibling with a greater
        /// Index, so equal values keep arrival order. For example, with siblings 1, 3, 5 a new 3
        /// lands at position 2, before 5.
        /// </summary>
        public void InsertChild(VisualStructure child)
        {
            int count = 0;
            foreach (VisualStructure childVs in this)
            {
                if (childVs.Index > child.Index)
                {
                    // Break at once, because the enumerator throws on its next step after the
                    // collection has changed.
                    Insert(count, child);
                    break;
                }

                count++;
            }

            // No greater Index was found, so the child goes last; this also covers a node with no
            // children.
            if (count == Count)
            {
                Add(child);
            }

            // The base Insert does not set Parent, so it is set here for both paths.
            child.Parent = this;
        }

        /// <summary>
        /// This hides the base Add rather than overriding it, so adds made through a Collection or
        /// IList reference leave Parent unset.
        /// </summary>
        public new void Add(VisualStructure item)
        {
            base.Add(item);
            item.Parent = this;
        }

        /// <summary>
        /// The removed child is disposed, which disposes its subtree and clears its DataObject and
        /// Parent. A null item skips disposal. A failing Dispose is logged and swallowed, so the
        /// removal still stands.
        /// </summary>
        public new void Remove(VisualStructure item)
        {
            base.Remove(item);
            if (item != null)
            {
                try
                {
                    item.Dispose();
                }
                catch (Exception e)
                {
                    Logger.ErrorException("Exception when disposing of a child VS", e);
                }
            }
        }

        /// <summary>
        /// Returns the nearest DataObject of type T, starting at this node and walking up through
        /// Parent. It returns null when no node up to the root holds one. For a leaf under a branch
        /// under the root, a T held by the branch wins over one held by the root.
        /// </summary>
        public T FindAncestor<T>() where T : class
        {
            if (DataObject is T)
            {
                return (T) DataObject;
            }

            T outchan;
            if (Parent != null)
            {
                if (Parent.DataObject is T)
                {
                    outchan = (T) Parent.DataObject;
                }
                else
                {
                    outchan = Parent.FindAncestor<T>();
                }
            }
            else
            {
                outchan = null;
            }

            return outchan;
        }

        /// <summary>
        /// Goes through ObservableCollection's OnPropertyChanged, so it reaches the same
        /// subscribers as collection changes.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        ///     When overridden in a derived class, requests the destruction for that instance to release native resources. In
        ///     addition, destroys all direct references to and from the CLR.
        /// </summary>
        public virtual void Dispose()
        {
            // Children are disposed but stay in the collection. A child that throws is logged, and
            // the remaining children are still disposed.
            foreach (VisualStructure visualStructure in this)
            {
                try
                {
                    visualStructure.Dispose();
                }
                catch (Exception e)
                {
                    Logger.ErrorException("Exception when disposing of a child VS", e);
                }
            }
            // Cleared through the field, so no PropertyChanged is raised for DataObject.
            _dataObject = null;
            Parent = null;
        }
    }
}
