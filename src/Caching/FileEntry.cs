using System;
using System.IO;

namespace Caching
{
    /// <summary>
    /// A file system item containing meta data of a file or folder.
    /// </summary>
    class FileEntry
    {
        internal SearchPath rootFolder;            //Reference to the searched folder of this item
        internal FileAttributes attributes; //File system atteributes of file or folder
        /// <summary>
        /// The directory is relative to the root folder, so the full path needs rootFolder as well.
        /// </summary>
        internal string directory = string.Empty;         //Directory path of the item
        internal string fileName = string.Empty;         //Name of the file or folder
        internal DateTime lastWriteTime = DateTime.MinValue;
        internal DateTime lastAccessTime = DateTime.MinValue;
        internal DateTime creationTime = DateTime.MinValue;
        /// <summary>
        /// Minus one marks a size that was never set.
        /// </summary>
        internal long size = -1;         //File size in bytes

        /// <summary>
        /// Constructor.
        /// </summary>
        internal FileEntry()
        {
        }

        /// <summary>
        /// Compare this file system item with another based on meta data properties, but not the root folder.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        internal bool IsSameAs(FileEntry other)
        {
            // The root folder and last access time are excluded, so the same file found under two
            // roots or read again still compares equal.
            return (directory == other.directory) && (fileName == other.fileName) &&
                (lastWriteTime == other.lastWriteTime) && (creationTime == other.creationTime) &&
                (attributes == other.attributes) && (size == other.size);
        }

        /// <summary>
        /// Get the path relative to the root folder.
        /// </summary>
        /// <returns></returns>
        internal string GetRelativePath()
        {
            return System.IO.Path.Combine(directory, fileName);
        }

        /// <summary>
        /// Get the path inclusive root folder.
        /// </summary>
        /// <returns></returns>
        internal string GetFullPath()
        {
            // Throws if rootFolder is unset.
            return System.IO.Path.Combine(rootFolder.FolderPath, GetRelativePath());
        }

        /// <summary>
        /// Check the existence of the item in the file system.
        /// </summary>
        /// <returns></returns>
        internal bool ExistsOnDisk()
        {
            return Formatting.IsExistingFileOrDirectory(GetFullPath());
        }

        /// <summary>
        /// Check whether this is a directory (or alternatively, a file).
        /// </summary>
        /// <returns></returns>
        internal bool IsDirectory()
        {
            return (attributes & FileAttributes.Directory) != 0;
        }
    }
}
