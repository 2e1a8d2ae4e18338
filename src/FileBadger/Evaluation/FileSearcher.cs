using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Caching;

namespace FileBadger.Evaluation
{
    /// <summary>
    /// An error in an expression or its evaluation; Details is the text shown to the user.
    /// </summary>
    internal class EvaluationException : ApplicationException
    {
        internal readonly string Details;

        internal EvaluationException(string details) : base(details)
        {
            Details = details;
        }
    }

    internal static class FileSearcher
    {
        /// <summary>
        /// An expression holding a quote is the text form; any other is a numeric comparison.
        /// </summary>
        internal static ConditionBase Create(string expression, bool ignoreCase)
        {
            if (expression.IndexOf(FilterParser.QuoteChar) >= 0)
            {
                return FilterParser.ParseFilter(expression, ignoreCase);
            }
            return Parser.ParseTree(expression);
        }
    }

    internal static class TimeConverter
    {
        static readonly DateTime Epoch = new DateTime(1970, 1, 1);

        /// <summary>
        /// Seconds since 1970-01-01, taking the time as it is given, with no time-zone change.
        /// </summary>
        internal static double GetUnixTimestamp(DateTime time)
        {
            return (time - Epoch).TotalSeconds;
        }
    }

    /// <summary>
    /// One file of a folder, as the scanner reads it.
    /// </summary>
    internal class FileRecord
    {
        readonly FileInfo info;

        FileRecord(FileInfo info)
        {
            this.info = info;
        }

        internal static IEnumerable<FileRecord> Enumerate(string path, string pattern, SearchOption option)
        {
            return new DirectoryInfo(path).EnumerateFiles(pattern, option).Select(file => new FileRecord(file));
        }

        internal string Name { get { return info.Name; } }
        internal long Length { get { return info.Length; } }
        internal FileAttributes Attributes { get { return info.Attributes; } }
        internal DateTime GetCreationTime() { return info.CreationTime; }
        internal DateTime GetLastAccessTime() { return info.LastAccessTime; }
        internal DateTime GetLastWriteTime() { return info.LastWriteTime; }
    }
}
