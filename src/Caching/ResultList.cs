using System.Collections.Generic;

namespace Caching
{
    /// <summary>
    /// List of results.
    /// </summary>
    class ResultList<T>
    {
        /// <summary>
        /// Callers replace and read this list under a lock on the ResultList object itself.
        /// </summary>
        internal List<T> items = new List<T>();
    }
}
