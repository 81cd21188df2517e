using FenveZa.Core.Data;

namespace FenveZa.Services.Files
{
    /// <summary>
    /// A file given by its path alone, with the item it sits under (may be null).
    /// </summary>
    public class FileObject : IFileObject
    {
        public FileObject(object parent, string filePath, KnownFileTypes fileTypeHint)
        {
            Parent = parent;
            FilePath = filePath;
            FileTypeHint = fileTypeHint;
        }

        public string FilePath { get; }

        public object Parent { get; }

        public KnownFileTypes FileTypeHint { get; }

        // Set by the media card manager (FenveZa.Connect.Views.MediaCard) for a temporary copy of a card file.
        public bool IsReadOnly { get; set; }

        public bool IsTemporary { get; set; }

        public string DisplayName { get; set; }
    }

    public static class FileObjectExtensions
    {
        /// <summary>
        /// Walks up from the file's parent and returns the first item that is a <typeparamref name="T"/>, or null.
        /// </summary>
        public static T RecursiveParentLookup<T>(this IFileObject file) where T : class
        {
            object current = file?.Parent;
            while (current != null)
            {
                if (current is T found)
                {
                    return found;
                }
                current = current is CTItem item ? item.Parent : (current as IFileObject)?.Parent;
            }
            return null;
        }
    }
}
