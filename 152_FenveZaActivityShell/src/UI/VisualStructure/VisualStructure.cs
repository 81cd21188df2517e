using NLog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using FenveZa.Common.Weak;
using WeakEventManager = FenveZa.Common.Weak.WeakEventManager;

namespace FenveZa.ActivityShell.UI.VisualStructure
{
	/// <summary>
	/// TreeNode-style (VS) structure for using 'ToVisual' generic UI.
	/// </summary>
	[DebuggerDisplay("VisualStructure {GetType()}, Text={Text}, Data={DataObject}, nChildren={Children.Count")]
	public class VisualStructure : IVisualStructure, ICollection<VisualStructure>, INotifyPropertyChanged, INotifyCollectionChanged
    {
        /// <summary>
        /// Logging instance for this class
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// All PropertyChanged add, remove and raise calls go through this manager under the event
        /// name "PropertyChanged". CollectionChanged is a plain event instead.
        /// </summary>
        private readonly WeakEventManager WeakEventManager = new WeakEventManager();
        private Uri _imageUri;
        private Uri _expandedImageUri;
        private Uri _stateIconUri = null;
        private string _text = "";
        private bool _isEnabled = true;
        private bool _isVisible = true;
        private bool _active;
        private Uri[] _overlayIcons;
        private int _overlayIconIndex;
        private bool _isExpanded;
        private bool _isSelected;
        private object _tooltip = "";
        private object _dataObject;
        private int _index;
        private bool _isDraggable;
        private object _stateTooltip = "";
        private bool _isEditing;
        private bool _isEditable;

        /// <summary>
        /// The underlying object's observable collection.
        /// </summary>
        public ObservableCollection<VisualStructure> Children { get; } = new ObservableCollection<VisualStructure>();

        /// <summary>
		/// Default constructor.
		/// </summary>
		public VisualStructure()
        {
            _isVisible = true;
            // Forwards changes of Children as this node's own CollectionChanged, so binding to the
            // node sees changes to its direct children.
            Children.CollectionChanged += OnChildren_CollectionChanged;
        }

		/// <summary>
		/// Clone constructor.
		/// </summary>
		public VisualStructure(VisualStructure copy, bool copyChildren = true)
        {
            ID = copy.ID;
            Index = copy.Index;
            ImageUri = copy.ImageUri;
            ExpandedImageUri = copy.ExpandedImageUri;
            // Copies the field rather than the virtual Text setter, so a subclass override of Text
            // does not run during cloning.
            _text = copy._text;
            ToolTip = copy.ToolTip;
			OverlayIconIndex = copy.OverlayIconIndex;
			OverlayIcons = copy.OverlayIcons;
            IsEnabled = copy.IsEnabled;
            IsVisible = copy.IsVisible;
            Active = copy.Active;
            IsExpanded = copy.IsExpanded;
            IsSelected = copy.IsSelected;
            DataObject = copy.DataObject;
            // The clone points at the source's parent but is not added to that parent's Children.
            Parent = copy.Parent;
            ForceCommandExecuteOnDoubleClick = copy.ForceCommandExecuteOnDoubleClick;
			// Nested children are always cloned deeply through this same constructor.
			// StateIconUri, StateTooltip and the drag and edit flags are not copied.
			if (copyChildren)
			{
				foreach (VisualStructure childstructure in copy)
				{
					// Children.Add does not set Parent, so each nested clone keeps the Parent
					// copied from its source child.
					Children.Add(new VisualStructure(childstructure));
				}
			}
            // Hooked only after the children are copied, so filling the clone raises no forwarded
            // CollectionChanged.
            Children.CollectionChanged += OnChildren_CollectionChanged;
        }

		/// <summary>
		/// The concept of an ID (string) to use with Block/Filter/Parameter implementations.
		/// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Preferred ordering to display.
        /// </summary>
        public int Index
        {
            get { return _index; }
            // Most setters here raise PropertyChanged even when the value is unchanged. Only
            // StateIconUri, StateTooltip, IsDraggable, IsEditable and IsEditing compare first.
            set { _index = value; RaisePropertyChanged("Index"); }
        }

        /// <summary>
        /// Image to display when not expanded.
        /// </summary>
        public Uri ImageUri
        {
            get { return _imageUri; }
            set { _imageUri = value; RaisePropertyChanged("ImageUri"); }
        }

        /// <summary>
        /// Optional.  If provided, the state image to display.
        /// </summary>
        public Uri StateIconUri
        {
            get { return _stateIconUri;  }
            set { if (value == _stateIconUri) { return; }  _stateIconUri = value; RaisePropertyChanged("StateIconUri"); }
        }

        /// <summary>
        /// Optional.  If provided, the tooltip to display for the state icon.
        /// </summary>
        public object StateTooltip
        {
            // A null tooltip is returned as DependencyProperty.UnsetValue, so a WPF binding treats
            // it as no value rather than as a null tooltip.
            get { return _stateTooltip ?? DependencyProperty.UnsetValue; }
            set { if (value == _stateTooltip) { return; } _stateTooltip = value; RaisePropertyChanged("StateTooltip"); }
        }

        /// <summary>
        /// Image to display when expanded.  First tried, then ImageUri.
        /// </summary>
        public Uri ExpandedImageUri
        {
            // Falls back to ImageUri when no expanded image is set. Setting ImageUri raises only
            // "ImageUri", not "ExpandedImageUri", even when the fallback changes.
            get { return _expandedImageUri ?? _imageUri; }
            set { _expandedImageUri = value; RaisePropertyChanged("ExpandedImageUri"); }
        }

        /// <summary>
        /// Icon text label.
        /// </summary>
        public virtual string Text
        {
            get { return _text; }
            set { _text = value; RaisePropertyChanged("Text"); }
        }
        /// <summary>
        /// Can be set to any object that ToVisualConverter can use to provide a hover tooltip
        /// </summary>
        public object ToolTip
        {
            get { return _tooltip; }
            set { _tooltip = value; RaisePropertyChanged("ToolTip"); }
        }

        /// <summary>
        /// List of overlay icons, which will be composited using overlay icon index.
        /// </summary>
        public Uri[] OverlayIcons
        {
            get { return _overlayIcons; }
            set
            {
                _overlayIcons = value;
                RaisePropertyChanged("OverlayIcons");
            }
        }
        /// <summary>
        /// This VS's index into the 'OverlayIcons' uri array, that is added to the Content icon.
        /// </summary>
        public int OverlayIconIndex
        {
            get { return _overlayIconIndex; }
            set
            {
                // Not range-checked against OverlayIcons. The value is stored and raised as given.
                _overlayIconIndex = value;
                RaisePropertyChanged("OverlayIconIndex");
            }
        }

        /// <summary>
        /// True when hosting Visual is enabled.
        /// </summary>
        public virtual bool IsEnabled
        {
            get { return _isEnabled; }
            set { _isEnabled = value; RaisePropertyChanged("IsEnabled"); }
        }
        /// <summary>
        /// True when hosting Visual is visible.
        /// </summary>
        public virtual bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; RaisePropertyChanged("IsVisible"); }
        }
        /// <summary>
        /// Generic purpose flag, as used by the DeviceInfo/Parameter objects for example.
        /// </summary>
        public bool Active
        {
            get { return _active; }
            set { _active = value; RaisePropertyChanged("Active"); }
        }
        /// <summary>
        /// Used for Filters.
        /// </summary>
        public virtual bool IsExpanded
        {
            get { return _isExpanded; }
            set { _isExpanded = value; RaisePropertyChanged("IsExpanded"); }
        }
        /// <summary>
        /// True if is the 'picked' VS.
        /// </summary>
        public virtual bool IsSelected
        {
            get { return _isSelected; }
            // Logs at trace level on every set, including sets that leave the value unchanged.
            set { _isSelected = value; Logger.Trace("Setting IsSelected to {0} for '{1}'", value, Text); RaisePropertyChanged("IsSelected"); }
        }
        /// <summary>
        /// Determines whether this element can be dragged in a TreeView control
        /// </summary>
        public virtual bool IsDraggable 
        {
            get { return _isDraggable; }
            set
                { 
                if (_isDraggable != value)
                {
                    _isDraggable = value;
                    RaisePropertyChanged("IsDraggable");
                }
            }
        }

        public virtual bool IsEditable
        {
            get { return _isEditable; }
            set
            {
                if (_isEditable != value)
                {
                    _isEditable = value;
                    RaisePropertyChanged("IsEditable");
                }
            }
        }

        public virtual bool IsEditing
        {
            get { return _isEditing; }
            set
            {
                if (_isEditing != value)
                {
                    _isEditing = value;
                    RaisePropertyChanged("IsEditing");
                }
            }
        }

        /// <summary>
        /// Link to the actual underlying device/block/filter/parameter object.
        /// </summary>
        public object DataObject
        {
            get { return _dataObject; }
            set { _dataObject = value; RaisePropertyChanged("DataObject"); }
        }
        /// <summary>
        /// Link back to VS's parent.
        /// </summary>
        public VisualStructure Parent { get; private set; }

        /// <summary>
		/// Disables the possibility of a double-click execute the command, instead use the corresponding UICommand and IsEnabled bool.
		/// </summary>
		public bool ForceCommandExecuteOnDoubleClick { get; set; }

        #region Old-school Parent Collection Handling - Couldn't port to full ObservableCollection easily

        /// <summary>
        /// Inserts a child into the correct position according to the child's index property, based on the current items in the list.
        /// </summary>
        public void InsertChild(VisualStructure child)
        {
			// The child goes before the first existing child whose Index is strictly greater, so
			// children with equal Index keep their arrival order. With indices 1,3,3,5, a new
			// child with Index 3 lands at position 3, just before 5.
			bool added = false;
			int idx = 0;

			foreach (VisualStructure s in Children)
			{
				if (s.Index > child.Index)
				{
					Children.Insert(idx, child);
					added = true;
					break;
				}
				idx++;
			}
			if (!added)
			{
				Children.Add(child);
			}

            child.Parent = this;
        }

        public void InsertChildAt(VisualStructure child, int index)
        {
            // Clamps the index into 0..Count. With 4 children, -2 inserts at 0 and 10 appends at
            // 4.
            var validatedIndex = Math.Max(0, Math.Min(Children.Count, index));
            Children.Insert(validatedIndex, child);
            child.Parent = this;
        }

        /// <summary>
        /// Add a child to this VS & sets that child's parent property to this visualstructure.
        /// </summary>
        /// <param name="item"></param>
        public void Add(VisualStructure item)
        {
            // A null item is silently ignored.
            if (item == null)
            {
                return;
            }
            Children.Add(item);
            item.Parent = this;
        }
        /// <summary>
        /// Removes all child visualstructures.
        /// </summary>
        public void Clear()
        {
            // Removed children are neither disposed nor detached from this parent.
            Children.Clear();
        }

        /// <summary>
        /// Returns true if the collection contains the specified item; otherwise, false.
        /// </summary>
        public bool Contains(VisualStructure item)
        {
            return Children.Contains(item);
        }

        /// <summary>
        /// Copies Children to array.
        /// </summary>
        /// <param name="array"></param>
        /// <param name="arrayIndex"></param>
        public void CopyTo(VisualStructure[] array, int arrayIndex)
        {
            Children.CopyTo(array, arrayIndex);
        }

        bool ICollection<VisualStructure>.Remove(VisualStructure item)
        {
            // Only detaches the item from Children. Unlike the public Remove, it does not dispose
            // it.
            return Children.Remove(item);
        }

        /// <summary>
        /// Number of Children.
        /// </summary>
        public int Count
        {
            get { return Children.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Add a new visualstructure at a particular point in the list, bumping all others down
        /// </summary>
        /// <param name="item"></param>
        /// <param name="insertionIndex">The index to insert this child at to bump the others down.  If -1 (invalid index), just add to the end of the list.</param>
        public void Add(VisualStructure item, int insertionIndex)
        {
            // An index equal to Count, or -1, falls through to Add. Both end up as an append.
            if (insertionIndex >= 0 && insertionIndex < Children.Count)
            {
                // insert the new item at the insertion index
                Logger.Debug($"Inserting new item {item.Text} at index {insertionIndex} in collection of {Children.Count} existing items.");
                Children.Insert(insertionIndex, item);
            }
            else
            {
                // just add it, since it's a new item and the order doesn't matter
                Children.Add(item);
            }
            item.Parent = this;
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the ItemCollection. 
        /// </summary>
        /// <param name="item"></param>
        public void Remove(VisualStructure item)
        {
            // The item is disposed even if it was not in Children. A failure in Dispose is logged
            // and not rethrown.
            Children.Remove(item);
            if (item != null)
            {
                try
                {
                    item.Dispose();
                }
                catch (Exception e)
                {
                    Logger.Error(e, "Exception when disposing of a child VS");
                }
            }
        }

        /// <summary>
        /// The underlying object stuffed into the data context
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T FindAncestor<T>() where T : class
        {
            // Checks this node's DataObject first, then walks up through Parent. Returns the first
            // DataObject assignable to T, or null once the root is passed.
            if (DataObject is T)
                return (T)DataObject;
            return Parent != null ? Parent.DataObject is T ? (T)Parent.DataObject : Parent.FindAncestor<T>() : null;
        }
        #endregion
        /// <summary>
        /// Currently, the top VS is called on dispose, which will remove references down the tree folowing the childrenss/parents.
        /// </summary>
        public virtual void Dispose()
        {
            // Disposes the whole subtree depth-first. A failing child is logged so that its
            // siblings are still disposed.
            foreach (VisualStructure vs in Children)
            {
                try
                {
                    vs.Dispose();
                }
                catch (Exception e)
                {
                    Logger.Error(e, "Exception when disposing of a child VS");
                }
            }
            // Cleared without raising PropertyChanged. Children are not removed, only emptied of
            // data and parent links.
            _dataObject = null;
            Parent = null;
        } 

        /// <summary>
        /// Returns a copy of this VS.  Use for filtering/dragdrop etc.
        /// </summary>
        public virtual VisualStructure Clone(bool deep = true) { return new VisualStructure(this, deep); }

        #region INotifyPropertyChanged Members
        /// <summary>
        /// Used to automate INotifyPropertyChanged Raising.  E.g. just use RaisePropertyChanged()
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void RaisePropertyChanged(string propertyName = null)
        { WeakEventManager.HandleEvent("PropertyChanged", this, new PropertyChangedEventArgs(propertyName)); }
        /// <summary>
        /// Used to notify the UI when properties on this object change, allows facilite binding & animations where required.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        { add { WeakEventManager.AddEventHandler(value, "PropertyChanged"); } remove { WeakEventManager.RemoveEventHandler(value, "PropertyChanged"); } } 
		#endregion

        #region IEnumerable implementation section
        IEnumerator<VisualStructure> IEnumerable<VisualStructure>.GetEnumerator() { return Children.GetEnumerator(); }
		/// <summary>
		/// Enumerating a node enumerates its direct children. The clone constructor's foreach
		/// relies on this.
		/// </summary>
		public IEnumerator GetEnumerator() { return Children.GetEnumerator(); }
        #endregion

        #region Collection Changed Notifications
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public VisualStructure this[int index]
        {
            get { return Children[index]; }
            // Replaces the child in place without setting the new child's Parent.
            set { Children[index] = value; }
        }

        private void OnChildren_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Re-raised with this node as sender. Changes deeper in the tree are raised only by
            // the node that owns them.
            CollectionChanged?.Invoke(this, e);
        }
        #endregion
    }
}
