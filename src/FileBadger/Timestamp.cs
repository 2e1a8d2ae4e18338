/*
 * Exposes a fixed UTC build instant made from a tick count, and a stamping label.
 */
using System;

namespace FileBadger
{
    public static class Timestamp
    {
        public static DateTime BuildAt { get { return new DateTime(637235713313922230L, DateTimeKind.Utc); } }
        public static String TimeStampedBy { get { return Localization.Strings.csl(); } }
    }
}
