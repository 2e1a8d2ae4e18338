/*
 * Holds one folder to search, whether it is included and a match count. It turns the first two
 * into a ';'-separated record of tagged fields and back; MatchCount is not written, so a loaded
 * entry starts at -1.
 */
using System;
using Localization;

namespace Caching
{
    // A class representing one search path.
    class SearchPath
    {
        internal string FolderPath = string.Empty;
        const char
        // Our delimiter.
            Delimiter = ';';
        const string
            PathTag = "path",
            IncludedTag = "included";
        internal bool Included = true;
        internal int MatchCount = -1;

        /// <summary>
        /// Defaults are an empty path, included, and a MatchCount of -1 (no search yet).
        /// </summary>
        internal SearchPath() { }
        internal SearchPath(string text)
        {
            string[] parts = (text.Split(Delimiter));
            foreach (string part in parts)
            {
                // Parts that TryParseField rejects and unknown tags are skipped, leaving defaults;
                // a bad boolean makes bool.Parse throw.
                if (TimeSpanParser.TryParseField(part, out string tag, out string value))
                {
                    if (tag == IncludedTag)
                    { Included = bool.Parse(value); }
                    else if (tag == PathTag)
                    { FolderPath = TimeSpanParser.DecodeText(value); }
                }
            }
        }

        internal string Serialize()
        {
            return Strings.bee() + TimeSpanParser.FormatField(IncludedTag, Included) + Delimiter + TimeSpanParser.FormatField(PathTag, TimeSpanParser.EncodeText(FolderPath));
        }
    }
}
