using System.ComponentModel;

namespace FenveZa.Common.DataObjects
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text;

    using FenveZa.Common.Weak;

    /// <summary>
    /// Base for tree nodes. Each node has at most one parent and an ordered child list, and raises
    /// ChildAdded, ChildRemoved and PropertyChanged through its WeakEventManager.
    /// </summary>
    public abstract class DataObject : IDataObject, INotifyPropertyChanged
    {
        #region Event

        /// <summary>
        /// Occurs when a child is added to this object.
        /// </summary>
        public event EventHandler<ChildAddedEventArgs> ChildAdded
        {
            // Handlers are stored under the event's name. The HandleEvent calls below must use the
            // same name.
            add { this.WeakEventManager.AddEventHandler(value, nameof(this.ChildAdded)); }
            remove { this.WeakEventManager.RemoveEventHandler(value, nameof(this.ChildAdded)); }
        }

        /// <summary>
        /// Occurs when a child is removed from this object.
        /// </summary>
        public event EventHandler<ChildRemovedEventArgs> ChildRemoved
        {
            add { this.WeakEventManager.AddEventHandler(value, nameof(this.ChildRemoved)); }
            remove { this.WeakEventManager.RemoveEventHandler(value, nameof(this.ChildRemoved)); }
        }

        #endregion

        #region Properties

        /// <summary>
        /// GUID of the type.
        /// </summary>
        public abstract Guid TypeGuid { get; }

        /// <summary>
        /// A new GUID is assigned per instance in the constructor. Derived classes may replace it.
        /// </summary>
        public Guid InstanceGuid { get; protected set; }

        /// <summary>
        /// Gets the children data objects
        /// </summary>
        public IEnumerable<IDataObject> Children => _children;

        /// <summary>
        /// Gets or sets the parent data object
        /// </summary>
        public IDataObject Parent
        {
            get => _parent;

            private set
            {
                // Assigning the same parent again does nothing. OnParentSet runs before
                // PropertyChanged, and it also runs when the parent is cleared to null.
                if (_parent != value)
                {
                    _parent = value;
                    this.OnParentSet();
                    this.OnPropertyChanged(nameof(IDataObject.Parent));
                }
            }
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Holds the child objects.
        /// </summary>
        private readonly List<IDataObject> _children = new List<IDataObject>();

        /// <summary>
        /// Holds the parent object.
        /// </summary>
        private IDataObject _parent;

        #endregion

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { this.WeakEventManager.AddEventHandler(value, nameof(this.PropertyChanged)); }
            remove { this.WeakEventManager.RemoveEventHandler(value, nameof(this.PropertyChanged)); }
        }

        protected WeakEventManager WeakEventManager { get; } = new WeakEventManager();

        #region Constructors

        protected DataObject()
        {
            this.InstanceGuid = Guid.NewGuid();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Tests if the given data object is capable of accepting the given child.
        /// </summary>
        /// <param name="child">The child data object to test.</param>
        /// <returns>True if the given data object can accept the given child object.</returns>
        public bool AcceptsChild(IDataObject child)
        {
            // Rejects null, children that already have a parent, and this object itself, before
            // asking the virtual hook.
            return child != null && child.Parent == null && !ReferenceEquals(child, this) && this.OnAcceptsChild(child);
        }

        /// <summary>
        /// Tests if this data object is capable of accepting the given child. Derived classes may
        /// override this method to add restrictions on accepted children.
        /// Defaults to true for all derived classes.
        /// </summary>
        /// <param name="child">The child to test.</param>
        /// <returns>True if the given data object can accept the given child object.</returns>
        protected virtual bool OnAcceptsChild(IDataObject child)
        {
            return true;
        }

        /// <summary>
        /// Adds a child to this data object.
        /// </summary>
        /// <param name="child">The child object to add.</param>
        /// <returns>Returns true if add was successful.</returns>
        public virtual bool AddChild(IDataObject child)
        {
            // Order matters here: the acceptance checks run first, then the hook, then the child's
            // own SetParent, which can refuse through AcceptsParent. The child is listed only
            // after its parent is set.
            if (this.AcceptsChild(child) && this.OnBeforeAddChild(child) && child.SetParent(this))
            {
                this._children.Add(child);
                // If OnAfterAddChild throws, the add is rolled back: the child is unlisted, its
                // parent is cleared, and false is returned. The exception is not rethrown and
                // ChildAdded is not raised.
                try
                {
                    this.OnAfterAddChild(child);
                }
                catch
                {
                    if (this._children.Remove(child))
                    {
                        child.SetParent(null);
                    }
                    return false;
                }
                this.WeakEventManager.HandleEvent(nameof(this.ChildAdded), this, new ChildAddedEventArgs(child));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Called before a child is added to this object.
        ///
        /// Allows derived classes to override this method and return false to
        /// indicate that the child is not accepted.
        /// </summary>
        /// <param name="child">The child object to be added.</param>
        /// <returns>True indicates the child can be added.</returns>
        protected virtual bool OnBeforeAddChild(IDataObject child)
        {
            return true;
        }

        /// <summary>
        /// Called once a child has been added to this object.
        ///
        /// Allows derived classes to override this method to set the parent of objects they
        /// accept.
        /// </summary>
        /// <param name="child">The added child object.</param>
        protected virtual void OnAfterAddChild(IDataObject child)
        {
        }

        /// <summary>
        /// Removes the given child object from this data object.
        /// </summary>
        /// <param name="child">The object to remove.</param>
        /// <returns>True if the removal was successful.</returns>
        public virtual bool RemoveChild(IDataObject child)
        {
            // Only a listed child is detached. Its parent is cleared before ChildRemoved, so
            // handlers see the child already without a parent.
            if (this._children.Remove(child))
            {
                child.SetParent(null);
                this.WeakEventManager.HandleEvent(nameof(this.ChildRemoved), this, new ChildRemovedEventArgs(child));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tests if the this data object would accept the given parent object as its parent.
        /// </summary>
        /// <param name="parent">The proposed parent object.</param>
        /// <returns>True if the given parent object would be a valid parent of this object.</returns>
        public bool AcceptsParent(IDataObject parent)
        {
            return !ReferenceEquals(parent, this) && this.OnAcceptsParent(parent);
        }

        protected virtual bool OnAcceptsParent(IDataObject parent)
        {
            return true;
        }

        /// <summary>
        /// Sets the parent of this data object.
        /// </summary>
        /// <param name="parent">The parent object to set.</param>
        /// <returns>True if the parent object was successfully set.</returns>
        public bool SetParent(IDataObject parent)
        {
            // A parent can be set only once. To move a node, its parent must be cleared first.
            // Clearing is always allowed and returns true.
            if (this.Parent != null && parent != null)
            {
                throw new InvalidOperationException("Parent already set. This can not be changed.");
            }
            if (parent == null)
            {
                // Only the back-reference is cleared here. The former parent's child list is left
                // as it is; RemoveChild updates both.
                this.Parent = null;
                return true;
            }
            if (this.AcceptsParent(parent))
            {
                this.Parent = parent;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Called when the parent of this object has been set.
        ///
        /// Allows derivded classes the opportunity to execute logic or raise
        /// events; by default lets the providers populate this object.
        /// </summary>
        protected virtual void OnParentSet()
        {
            // Runs on every parent change, including a change to null. GetProviders returns no
            // providers by default, and PopulateObject may add children.
            foreach (var dataObjectProvider in this.GetProviders(this))
            {
                if (dataObjectProvider.ProvidesForObject(this))
                {
                    dataObjectProvider.PopulateObject(this);
                }
            }
        }

        /// <summary>
        /// Gets all the IDataObjectProviders that provide data objects for this object and will add them as a child.
        /// </summary>
        /// <param name="rootObject">Parent of all objects.</param>
        public virtual IEnumerable<IDataObjectProvider> GetProviders(IDataObject rootObject)
        {
            return Enumerable.Empty<IDataObjectProvider>();
        }

        #endregion

        #region Protected Methods

        protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            this.WeakEventManager.HandleEvent(nameof(this.PropertyChanged), this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Object Overrides

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // AppendLine leaves a trailing newline in the result.
            sb.AppendLine(String.Format("Type = {0}; Children = {1}", this.GetType(), this.Children?.Count()));
            return sb.ToString();
        }

        #endregion
    }
}
