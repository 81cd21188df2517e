using System;
using System.Linq;
using FenveZa.Data;

namespace FenveZa.Core.Data
{
    /// <summary>
    /// A node of the project data tree (projects, drives, slots, file store items, view data...).
    /// Each item has its own Guid, an optional parent, a folder on disk and free-form metadata;
    /// features hang extra data on a device by adding child items to it.
    /// </summary>
    public class CTItem : IDisposable
    {
        /// <summary>
        /// The child items; <see cref="Children"/> exposes the same collection.
        /// </summary>
        protected readonly CTItemCollection _childItems = new CTItemCollection();

        /// <summary>
        /// Backing field of <see cref="FilePath"/>.
        /// </summary>
        protected string _filePath;

        /// <summary>
        /// Backing field of <see cref="Parent"/>.
        /// </summary>
        protected CTItem _parent;

        public CTItem()
        {
            ObjectGuid = Guid.NewGuid();
            Meta = new MetaData();
        }

        /// <summary>
        /// Raised after <see cref="FilePath"/> changed, with the old and the new path.
        /// </summary>
        public event EventHandler<FilePathChangedEventArgs> FilePathChanged;

        /// <summary>
        /// Raised by <see cref="OnFilePathChanging"/> before an item moves its folder; a handler can
        /// cancel the move.
        /// </summary>
        public event EventHandler<FilePathChangingEventArgs> FilePathChanging;

        /// <summary>
        /// Identifies the item; lookups with <see cref="GetChild(Guid)"/> use it.
        /// </summary>
        public Guid ObjectGuid { get; set; }

        /// <summary>
        /// The parent's <see cref="ObjectGuid"/>, or Guid.Empty for an item without a parent.
        /// </summary>
        public Guid ParentGuid
        {
            get { return Parent?.ObjectGuid ?? Guid.Empty; }
        }

        public virtual CTItem Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        public virtual string Name { get; set; }

        /// <summary>
        /// The folder (or file) on disk that holds the item's data.
        /// </summary>
        public virtual string FilePath
        {
            get { return _filePath; }
            set
            {
                if (_filePath == value)
                {
                    return;
                }

                string oldPath = _filePath;
                _filePath = value;
                FilePathChanged?.Invoke(this, new FilePathChangedEventArgs(oldPath, value));
            }
        }

        public virtual bool IsEditable
        {
            get { return true; }
        }

        public MetaData Meta { get; set; }

        public CTItemCollection Children
        {
            get { return _childItems; }
        }

        /// <summary>
        /// Walks from <paramref name="item"/> up through its parents and returns the first item that
        /// is a <typeparamref name="T"/> (the item itself included), or null.
        /// </summary>
        public static CTItem RecursiveParentLookup<T>(CTItem item)
        {
            for (CTItem current = item; current != null; current = current.Parent)
            {
                if (current is T)
                {
                    return current;
                }
            }

            return null;
        }

        public virtual void AddChild(CTItem child)
        {
            if (child == null)
            {
                throw new ArgumentNullException(nameof(child));
            }

            child.Parent = this;
            _childItems.Add(child);
        }

        public virtual void RemoveChild(CTItem child)
        {
            if (child != null && _childItems.Remove(child) && child.Parent == this)
            {
                child.Parent = null;
            }
        }

        public virtual void RemoveAllChildren()
        {
            foreach (CTItem child in _childItems.ToList())
            {
                RemoveChild(child);
            }
        }

        /// <summary>
        /// The child with the given <see cref="ObjectGuid"/>, or null.
        /// </summary>
        public CTItem GetChild(Guid objectGuid)
        {
            return _childItems.FirstOrDefault(c => c.ObjectGuid == objectGuid);
        }

        /// <summary>
        /// The first child that is a <typeparamref name="T"/>, or null.
        /// </summary>
        public T GetChild<T>() where T : class
        {
            return _childItems.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// The child with the given <see cref="ObjectGuid"/> when it is a <typeparamref name="T"/>,
        /// or null.
        /// </summary>
        public T GetChild<T>(Guid objectGuid) where T : class
        {
            return GetChild(objectGuid) as T;
        }

        protected virtual void OnFilePathChanging(FilePathChangingEventArgs e)
        {
            FilePathChanging?.Invoke(this, e);
        }

        /// <summary>
        /// Disposes the child items and empties the child list.
        /// </summary>
        public virtual void Dispose()
        {
            foreach (CTItem child in _childItems.ToList())
            {
                child.Dispose();
            }

            _childItems.Clear();
        }
    }
}
