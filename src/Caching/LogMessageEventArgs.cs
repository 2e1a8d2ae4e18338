/*
 * Two immutable carriers, each set once in its constructor and read through a getter: one holds
 * the log text handed to Session's log event handlers, the other a single name.
 */
using System.Runtime.CompilerServices;

namespace Caching
{
    // Our log data.
    class LogMessageEventArgs
    {
        readonly string
            text = string.Empty;
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal string
            GetMessage()
        { return text; }

        internal LogMessageEventArgs(string text)
        {
            this.text = text;
        }
    }

    // Our result data.
    class NameHolder
    {
        readonly string
            name = string.Empty;
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal string
            GetName()
        { return name; }

        internal NameHolder(string name)
        {
            this.name = name;
        }
    }
}
