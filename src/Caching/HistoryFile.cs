using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Localization;

namespace Caching
{
    /// <summary>
    /// Keeps up to maxItems rotating copies named "&lt;name&gt;_&lt;slot&gt;&lt;ext&gt;", each
    /// holding a UTC timestamp line, the entries and a trailing checksum line, so a torn or corrupt
    /// write leaves an older copy that can still be loaded.
    /// </summary>
    internal class HistoryFile
    {
        #region Constants

        private const string EOFMarker = "<EOF>";
        private const string IsoDateFormat = "yyyyMMdd_HHmmss_fffffff";

        #endregion

        #region Members

        #region Private

        private int slot;
        private int maxItems = 10;
        private string path = string.Empty;
        private string[] items = new string[0];

        #endregion

        #endregion

        #region Properties

        #region Private

        private string FileName => Path.GetFileName(path);
        private string DirectoryName => Path.GetDirectoryName(path);

        #endregion

        #endregion

        #region Constructors

        internal HistoryFile(string itemsPath, int maxItems)
        {
            path = itemsPath;
            this.maxItems = maxItems;
        }

        #endregion

        #region Methods

        #region Private

        #region File Processing

        /// <summary>
        /// Returns the file body without its trailer, or an empty string when the file is missing,
        /// unreadable or fails validation; callers treat empty as invalid.
        /// </summary>
        private string ReadAndValidateChecksummedFile(string filePath)
        {
            var fileContent = string.Empty;

            if (!File.Exists(filePath))
                return fileContent;

            try
            {
                fileContent = File.ReadAllText(filePath).Trim();
            }
            catch (Exception ex)
            {
                Session.LogMessage(Strings.Get("ErrCannotReadFile") + filePath + Strings.Get("Colon") + ex.Message, false);
                return fileContent;
            }

            var isChecksumOk = string.Empty;

            // A file ending in the EOF marker is accepted without any checksum check.
            if (fileContent.EndsWith(EOFMarker))
            {
                fileContent = fileContent.Substring(0, fileContent.Length - EOFMarker.Length).Trim();
            }
            else
            {
                // The checksum must sit on its own last line, so a one-line file with no newline
                // is rejected as invalid format.
                var checksumIndex = fileContent.LastIndexOf(Environment.NewLine);
                if (checksumIndex > -1)
                {
                    var lastLine = fileContent.Substring(checksumIndex).Trim();
                    if (lastLine.StartsWith(Strings.Get("MarkerWithChecksumPrefix")) &&
                        lastLine.EndsWith(Strings.Get("MarkerWithChecksumSuffix")))
                    {
                        var checksumValue = -1;
                        // Strips three characters from the front and one from the end, so this
                        // assumes the prefix and suffix strings have those exact lengths.
                        if (!int.TryParse(lastLine.Substring(3, lastLine.Length - 4),
                            NumberStyles.AllowLeadingSign,
                            CultureInfo.InvariantCulture,
                            out checksumValue))
                        {
                            isChecksumOk = Strings.Get("ErrCannotParseChecksumValue");
                        }
                        else
                        {
                            // The hash covers everything before the newline that precedes the
                            // checksum line, which matches what SaveEntries hashed.
                            fileContent = fileContent.Substring(0, checksumIndex);

                            if (checksumValue != fileContent.ComputeHash())
                            {
                                isChecksumOk = Strings.Get("ErrChecksumMismatch");
                            }
                        }
                    }
                    else
                    {
                        isChecksumOk = Strings.Get("ErrInvalidChecksumFormat");
                    }
                }
                else
                {
                    isChecksumOk = Strings.Get("ErrInvalidChecksumFormat");
                }
            }

            // Any validation error empties the content, so the caller deletes the file.
            if (!String.IsNullOrEmpty(isChecksumOk))
            {
                fileContent = string.Empty;
                Session.LogMessage(Strings.Get("ErrInvalidChecksumFile") + filePath + Strings.Get("Colon") + isChecksumOk, false);
            }

            return fileContent;
        }

        internal string[] LoadEntries()
        {
            // Reset first so a directory with no valid copy yields an empty list rather than stale
            // entries.
            items = new string[0];

            var maxCreationTime = DateTime.MinValue;

            var filenameTemplate = Path.GetFileNameWithoutExtension(FileName);
            // Matches every "<name>_*<ext>" file; names whose suffix is not an integer are skipped
            // and left untouched.
            var candidateFiles = Directory.GetFiles(DirectoryName, filenameTemplate + Strings.Get("UnderscoreAstrisk") + Path.GetExtension(FileName));
            foreach (var filePath in candidateFiles)
            {
                var delete = false;
                var fileContent = string.Empty;

                var candidateSlotStr = Path.GetFileNameWithoutExtension(filePath).Substring(filenameTemplate.Length + 1);
                var candidateSlot = -1;
                if (!int.TryParse(candidateSlotStr, out candidateSlot))
                    continue;

                // Slots outside 0..maxItems-1 are deleted, so lowering maxItems prunes the extra
                // copies on the next load.
                if (candidateSlot < 0 || candidateSlot >= maxItems)
                {
                    delete = true;
                }
                else
                {
                    fileContent = ReadAndValidateChecksummedFile(filePath);
                    if (string.IsNullOrWhiteSpace(fileContent))
                    {
                        delete = true;
                    }
                    else
                    {
                        var itemLines = fileContent.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                        if (itemLines.Length > 0)
                        {
                            var creationTime = ParseISOFormattedTimestamp(itemLines[0]);
                            var now = DateTime.UtcNow;
                            // Timestamps that fail to parse, lie in the future or fall before the
                            // fixed cutoff are treated as invalid and the file is deleted.
                            if (creationTime == DateTime.MinValue ||
                                creationTime > now ||
                                creationTime < new DateTime(2019, 2, 22).ToUniversalTime())
                            {
                                delete = true;
                            }
                            else if (creationTime > maxCreationTime)
                            {
                                maxCreationTime = creationTime;
                                slot = candidateSlot;
                                items = itemLines.Skip(1).ToArray();
                            }
                        }
                        else
                        {
                            delete = true;
                        }
                    }
                }
                // Deletion failures are only logged so one locked file cannot stop the load.
                if (delete)
                {
                    try
                    {
                        File.Delete(filePath);
                        Session.LogMessage(Strings.Get("NoticeDeleteOldVerFile") + filePath + Strings.Get("Quote"), false);
                    }
                    catch (Exception ex)
                    {
                        Session.LogMessage(Strings.Get("ErrCannotDeleteOldVerFile") + filePath + Strings.Get("Colon") + ex.Message, false);
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// Returns DateTime.MinValue when the line does not match the exact format, which
        /// LoadEntries treats as invalid.
        /// </summary>
        private static DateTime ParseISOFormattedTimestamp(string itemLine)
        {
            var timestamp = DateTime.MinValue;
            if (DateTime.TryParseExact(itemLine,
                IsoDateFormat,
                CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal,
                out timestamp))
            {
                timestamp = timestamp.ToUniversalTime();
            }
            return timestamp;
        }

        /// <summary>
        /// Writes to the next slot after the last loaded or saved one, so the previous good copy is
        /// never overwritten by this save.
        /// </summary>
        internal void SaveEntries(string items)
        {
            var itemLines = items.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

            // Compares after splitting, so blank lines in the input do not count as a change.
            if (this.items.SequenceEqual(itemLines))
            {
                // Do not save because the saved contents are already the same
                return;
            }

            var initialSlot = slot;

            // Retries on the following slot after a write or verification failure until it wraps
            // back to the starting slot. With maxItems of 1 or less the slot never moves and only
            // one attempt is made.
            while (true)
            {
                if (maxItems > 1)
                {
                    slot = (slot + 1) % maxItems;
                    if (slot == initialSlot)
                    {
                        Session.LogMessage(Strings.Get("ErrNoSlotAvailable") + path + Strings.Get("Quote"), false);
                        break;
                    }
                }

                var filenameTemplate = Path.GetFileNameWithoutExtension(FileName);
                var filePath = Path.Combine(DirectoryName, filenameTemplate + Strings.Get("Underscore") + slot + Path.GetExtension(FileName));

                // The first line is the UTC timestamp that LoadEntries uses to pick the newest
                // copy.
                var fileContent = DateTime.UtcNow.ToString(IsoDateFormat, CultureInfo.InvariantCulture);
                foreach (var item in itemLines)
                {
                    fileContent += Environment.NewLine + item;
                }
                var checksumTemplate = Strings.Get("MarkerWithChecksumSum");

                var checksumValue = fileContent.ComputeHash();
                var checksumString = String.Format(checksumTemplate, checksumValue.ToString(Strings.Get("TypeFormatInt32"), CultureInfo.InvariantCulture));

                try
                {
                    File.WriteAllText(filePath, fileContent + Environment.NewLine + checksumString);
                }
                catch (Exception ex)
                {
                    Session.LogMessage(Strings.Get("ErrCannotWriteFile") + filePath + Strings.Get("Colon") + ex.Message, false);
                    if (maxItems > 1)
                        continue;

                    break;
                }

                // Reads the file back through the same validator so the in-memory items only
                // change once the copy on disk is proven loadable.
                if (ReadAndValidateChecksummedFile(filePath) == fileContent)
                {
                    this.items = itemLines;
                    break;
                }
                else
                {
                    Session.LogMessage(Strings.Get("ErrWriteVerificationFailed") + filePath + Strings.Get("Quote1"), false);
                    if (maxItems <= 1)
                        break;
                }
            }
        }

        #endregion

        #endregion

        #endregion
    }
}
