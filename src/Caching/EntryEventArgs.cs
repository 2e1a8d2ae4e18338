using System;

namespace Caching
{
    /// <summary>
    /// Selection changed event handler arguments.
    /// </summary>
    class EntryEventArgs : EventArgs
    {
        private readonly FileEntry _Item;

        /// <summary>
        /// Contructor.
        /// </summary>
        /// <param name="item"></param>
        public EntryEventArgs(FileEntry item)
        {
            // The entry reference is stored as given, so handlers see the same object the grid
            // holds.
            _Item = item;
        }

        public FileEntry GetEntry()
        {
            return _Item;
        }
    }
}
