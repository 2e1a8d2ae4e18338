using System;

// Start-up members that Session.Initialize calls and nothing else describes: the least that
// does what their calls show. o.kv() has nothing to do, n.kc holds a path, ca.ajl() gives the
// text logged at start.
namespace Caching
{
    internal static class o
    {
        internal static void kv() { }
    }

    internal static class n
    {
        internal static string kc;
    }

    internal static class ca
    {
        internal static string ajl()
        {
            return Environment.OSVersion + ", CLR " + Environment.Version;
        }
    }
}
