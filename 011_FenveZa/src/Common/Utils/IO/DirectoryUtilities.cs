/*
 * Copies a folder tree by creating the destination, recursing into each subfolder and then copying
 * each file with overwrite. Returns false only when the top destination folder cannot be created;
 * errors from listing or copying propagate as exceptions.
 */
using System;
using System.IO;

namespace FenveZa.Common.Utils.IO
{
    public static class DirectoryUtilities
    {
        /// <summary>
        /// Copy a directory and all it's sub directories / files
        /// </summary>
        /// <param name="source">Source directory</param>
        /// <param name="destination">Destination directory</param>
        public static bool CopyDirectoryRecursive(string source, string destination)
        {
            if (!Directory.Exists(destination))
            {
                try
                {
                    Directory.CreateDirectory(destination);
                }
                catch (Exception)
                {
                    return false;
                }
            }

            // Copy directories
            foreach (string directory in Directory.GetDirectories(source))
            {
                // The nested call's result is ignored, so a subfolder whose destination could not
                // be created does not change this call's result.
                CopyDirectoryRecursive(directory, Path.Combine(destination, Path.GetFileName(directory)));
            }
            // Copy files
            foreach (string file in Directory.GetFiles(source))
            {
                // The true argument overwrites files already at the destination.
                File.Copy(file, Path.Combine(destination, Path.GetFileName(file)), true);
            }
            return true;
        }
    }
}
