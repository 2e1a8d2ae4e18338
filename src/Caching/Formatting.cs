using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Caching
{
    /// <summary>
    /// Formatting of values for display and small file-system helpers.
    /// </summary>
    internal static class Formatting
    {
        static readonly string[] SizeUnits = { "B", "KB", "MB", "GB", "TB" };

        internal static bool IsExistingFileOrDirectory(string path)
        {
            return File.Exists(path) || Directory.Exists(path);
        }

        /// <summary>
        /// True when the folder exists; a folder that does not answer within timeoutMilliseconds
        /// (an unreachable share) counts as not valid.
        /// </summary>
        internal static bool IsValidPath(string path, int timeoutMilliseconds)
        {
            Task<bool> exists = Task.Run(() => Directory.Exists(path));
            return exists.Wait(timeoutMilliseconds) && exists.Result;
        }

        /// <summary>
        /// Drops surrounding blanks and quotes, as left by a pasted path; false when nothing
        /// changed.
        /// </summary>
        internal static bool TryCleanPath(string text, out string cleaned)
        {
            cleaned = text.Trim().Trim('"').Trim();
            return cleaned != text;
        }

        /// <summary>
        /// Applies the program's appearance setting, its font size, to a window or control.
        /// </summary>
        internal static void ApplyProgramColors(Control control)
        {
            control.Font = new Font(control.Font.FontFamily, Session.CurrentSettings.FontSize);
        }

        /// <summary>
        /// Opens a file or folder with the desktop's program for it, through the same opener as
        /// the log folder (Mono runs a file given to Process.Start instead of opening it); false
        /// when that fails.
        /// </summary>
        internal static bool StartItem(string path)
        {
            try
            {
                Process.Start(Localization.Strings.LogViewerProgram, Localization.Strings.LogFileArgumentsPrefix + path + Localization.Strings.LogFileArgumentsSuffix);
                return true;
            }
            catch (Exception ex)
            {
                Session.LogMessage(ex.Message + ": " + path, false);
                return false;
            }
        }

        internal static void LoadRichTextDocument(RichTextBox box, string resourceName)
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
            {
                box.LoadFile(stream, RichTextBoxStreamType.RichText);
            }
        }

        internal static string FormatCount(string format, int count)
        {
            return count.ToString(format);
        }

        /// <summary>
        /// A size in the largest unit that keeps it at 1 or more, e.g. 1536 gives "1.5 KB".
        /// </summary>
        internal static string FormatSize(long bytes, int decimals)
        {
            double size = bytes;
            int unit = 0;
            while (size >= 1024 && unit < SizeUnits.Length - 1)
            {
                size /= 1024;
                unit++;
            }
            return (unit == 0 ? bytes.ToString() : size.ToString("F" + decimals)) + " " + SizeUnits[unit];
        }

        internal static string FormatAttributes(FileAttributes attributes)
        {
            return attributes.ToString();
        }

        // A time stamp for the log file's name.
        internal static string LogFileTimeStamp()
        {
            return DateTime.Now.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture);
        }

        // The program's version.
        internal static Version ProgramVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version;
        }
    }

    internal static class DateFormatting
    {
        // The build time.
        internal static string BuildTime()
        {
            return ToDateTimeString(FileBadger.Timestamp.BuildAt.ToLocalTime());
        }

        // A log line's detailed time stamp.
        internal static string DetailedTimeStamp(DateTime time)
        {
            return time.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }

        internal static string TimeString(TimeSpan span, bool withMilliseconds)
        {
            return ((int)span.TotalHours).ToString() + span.ToString(withMilliseconds ? @"\:mm\:ss\.fff" : @"\:mm\:ss");
        }

        internal static string ToDateTimeString(DateTime time)
        {
            return time.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
        }

        internal static string ToDisplayString(DateTime time)
        {
            return time.ToString("g");
        }
    }
}
