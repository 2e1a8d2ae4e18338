namespace Caching
{
    /// <summary>
    /// The settings of the views, saved as the ViewManager line of the settings file.
    /// </summary>
    internal static class ViewSettings
    {
        const char Delimiter = ';';
        const string
            AppLogShowRealtimeTag = "appLogShowRealtime",
            DetailedLogStampsTag = "detailedLogStamps";

        // The log window's "real time" check box.
        internal static bool AppLogShowRealtime = true;
        // Stamps log lines through DateFormatting.DetailedTimeStamp.
        internal static bool DetailedLogStamps = false;

        internal static string Serialize()
        {
            return TimeSpanParser.FormatField(AppLogShowRealtimeTag, AppLogShowRealtime) + Delimiter + TimeSpanParser.FormatField(DetailedLogStampsTag, DetailedLogStamps);
        }

        internal static void Deserialize(string text)
        {
            foreach (string part in text.Split(Delimiter))
            {
                if (TimeSpanParser.TryParseField(part, out string tag, out string value))
                {
                    if (tag == AppLogShowRealtimeTag)
                        AppLogShowRealtime = bool.Parse(value);
                    else if (tag == DetailedLogStampsTag)
                        DetailedLogStamps = bool.Parse(value);
                }
            }
        }
    }

    [System.Flags]
    internal enum ResultColumns
    {
        FileSize = 1,
        FileCreationTime = 2,
        FileLastWriteTime = 4,
        FileLastAccessTime = 8,
        FileAttributes = 16,
        All = FileSize | FileCreationTime | FileLastWriteTime | FileLastAccessTime | FileAttributes
    }
}
