using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace FenveZa.ActivityShell.UI.VisualStructure
{
    /// <summary>
    /// An Interface used to implement a VisualStructure. VisualStructure are adapters used to abstract 
    /// devices (or any other object) so that it can be displayed, manipulated and sunk on a service who  
    /// self-interest is displaying objects in structured tree hierarchies.
    /// </summary>
    /// <remarks>
    /// 
    /// To some extent VisualStructure combine the following features
    /// - they implement a tree structure - like a node, they can have a parent and children and be conceptually added and removed into VisualStructure. This uses the Composite pattern
    /// - They provide a set of properties that can be presented to MVVM pattern views in an abstracted way
    /// - They contain a reference to an underlying data object - which may be another VisualStructure, or an ActivityShell service adapater, for example an adapter for a device.
    /// - They may be built to represent specific state in the underlying device of data structure
    /// 
    /// VisualStructure have been extensively used in the VisualStructureListView Control of the Shell WPF Component, and it is generally accepted that it is from that control 
    /// that they get there basic VisualStructure hierarchy populated - i.e. a <see cref="IDriveVisualStructure"/> that is added to the VisualStructureListView, contains children that are rooted in a matching chain
    /// of <see cref="VisualStructure"/>.
    /// 
    /// Periodically VisualStructure are updated - adapting to changes in the underlying data objects, resulting in the <see cref="IDriveVisualStructure"/> structures that we see on screen, but are quite
    /// independent of the underlying Services that use them.
    /// 
    /// </remarks>
    public interface IVisualStructure : ICollection<VisualStructure>, INotifyPropertyChanged, INotifyCollectionChanged
    {
        /// <summary>
        /// ID names the node, and Index orders it among its siblings.
        /// </summary>
        string ID { get; set; }
        int Index { get; set; }
        Uri ImageUri { get; set; }
        /// <summary>
        /// The icon is to be displayed in the state icon dedicated spot on the tree view
        /// </summary>
        Uri StateIconUri { get; set; }
        /// <summary>
        /// The tooltip to be displayed on the state icon spot
        /// </summary>
        object StateTooltip { get; set; }
        /// <summary>
        /// Shown in place of ImageUri while IsExpanded is true.
        /// </summary>
        Uri ExpandedImageUri { get; set; }
        string Text { get; set; }
        object ToolTip { get; set; }
        /// <summary>
        /// OverlayIconIndex selects one entry of OverlayIcons, so it must lie within the array
        /// bounds.
        /// </summary>
        Uri[] OverlayIcons { get; set; }
        int OverlayIconIndex { get; set; }
        bool IsEnabled { get; set; }
        bool IsVisible { get; set; }
        /// <summary>
        /// Active is separate from IsEnabled and IsVisible, which each control only their own
        /// state.
        /// </summary>
        bool Active { get; set; }
        bool IsExpanded { get; set; }
        bool IsSelected { get; set; }
        bool IsDraggable { get; set; }
        bool IsEditable { get; set; }
        /// <summary>
        /// IsEditing applies only when IsEditable is true.
        /// </summary>
        bool IsEditing { get; set; }

        /// <summary>
        /// The object that this node adapts, which can be a device adapter or another node.
        /// </summary>
        object DataObject { get; set; }
        /// <summary>
        /// Null for a root node; it is set by the parent when the node is added, since there is no
        /// setter here.
        /// </summary>
        VisualStructure Parent { get; }
        System.Collections.ObjectModel.ObservableCollection<VisualStructure> Children { get; }
        /// <summary>
        /// When true, a double click runs the node's command instead of only expanding or
        /// collapsing it.
        /// </summary>
        bool ForceCommandExecuteOnDoubleClick { get; set; }
        VisualStructure this[int index] { get; set; }
        /// <summary>
        /// InsertChild adds at a position the implementation chooses, while InsertChildAt and Add
        /// with an index place the child at a given position.
        /// </summary>
        void InsertChild(VisualStructure child);
        void InsertChildAt(VisualStructure child, int index);
        void Add(VisualStructure item, int insertionIndex);
        /// <summary>
        /// Walks up through Parent and returns the nearest ancestor of type T, or null if there is
        /// none.
        /// </summary>
        T FindAncestor<T>() where T : class;
        /// <summary>
        /// A deep clone copies the children too; a shallow clone copies only this node.
        /// </summary>
        VisualStructure Clone(bool deep = true);
    }

}
