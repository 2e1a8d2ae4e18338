using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using Localization;

namespace Caching
{
    // A singleton, global data hub wrapping shared locations, the settings file, the log file, and so on.
    internal static class Session
    {
        // Our settings instance.
        internal static UserSettings CurrentSettings = null;

        // Whether we're a debug build.
        static bool debugEnabled = false;
        /// <summary>
        /// Calls to this method are compiled out unless the DEBUG symbol is defined, so the flag
        /// stays false in release builds.
        /// </summary>
        [Conditional("DEBUG")]
        internal static void EnableDebug()
        {
            SetDebugEnabled(true);
        }
        /// <summary>
        /// Reports whether EnableDebug ran; Initialize writes this into the startup log line.
        /// </summary>
        internal static bool GetDebugEnabled() { return debugEnabled; }
        private static void SetDebugEnabled(bool enabled) { debugEnabled = enabled; }

        // The time the program was started.
        internal static DateTime StartTime = DateTime.Now;

        // Our "local application data" folder.
        internal static string DataFolder;
        internal const string
            // The extension associated with saved query files.
            QueryExtension = ".qry";

        // The folder holding our settings file.
        private static string programFolder;
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static string
            GetProgramFolder()
        { return programFolder; }
        private static void SetProgramFolder(string folder) { programFolder = folder; }

        // The last part of the name of our settings file.
        private static readonly string
            settingsFileName = Strings.cmt();

        // The full path of our settings file.
        private static string GetSettingsFilePath()
        { return GetProgramFolder() + Strings.cln() + settingsFileName; }

        // Exposed, synchronized wrapper for our list of directories to search.
        static List<SearchPath> entries = new List<SearchPath>();
        /// <summary>
        /// Returns a copy taken under the lock, so callers can enumerate or index it while other
        /// threads add, remove or move entries.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static List<SearchPath>
            GetEntriesSnapshot()
        { lock (entries) { return new List<SearchPath>(entries); } }

        // The position of a search path in our list.
        internal static int IndexOfEntry(SearchPath entry)
        { return GetEntriesSnapshot().IndexOf(entry); }

        // Our settings file manager.
        static HistoryFile settingsFile = null;

        // Where we keep our saved search queries and the log.
        private static string viewFolder;
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static string
            GetViewFolder()
        { return viewFolder; }
        // Where we keep our saved search results.
        private static string exportFolder;
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static string
            GetExportFolder()
        { return exportFolder; }

        // Our current log in RAM.
        internal static List<string> logLines = new List<string>();

        // The path of the log file.
        internal static string LogFilePath;
        // Whether we're logging to a file.
        internal static bool logEnabled = false;

        // File writer object for our logging.
        internal static StreamWriter LogWriter;

        // The last thing we logged (used to drop repeated messages).
        static string lastLogLine = string.Empty;

        // Events that are delivered whenever we have a new string to log.
        static EventHandler<LogMessageEventArgs> messageLogged;
        /// <summary>
        /// Raised only for lines actually written to the log file, while messageLogged gets the
        /// untimestamped text when toConsole is set.
        /// </summary>
        static EventHandler<LogMessageEventArgs> statusChanged;

        // Whether the settings file was written by another program version.
        static bool newVersion = true;

        // Section prefixes of the settings file.
        private const string
            FileVersionTag = "FileVersion:",
            ProgramSettingsTag = "ProgramSettings:",
            ViewManagerTag = "ViewManager:",
            SearchFolderTag = "SearchFolder";

        internal static void LogFormat(string format, params object[] args)
        { LogMessage(string.Format(format, args), false); }
        /// <summary>
        /// Console delivery happens before the duplicate check, so a repeated message still reaches
        /// console listeners even when the file skips it.
        /// </summary>
        internal static void LogMessage(string message, bool toConsole = false)
        {
            // Replace our special tokens.
            message = message.Replace(Strings.clp(), Strings.bee()).Replace(Strings.bep(), Strings.bee()).Replace(Strings.clq(), Strings.bee());

            // Strip a further token pattern.
            message = Regex.Replace(message, Strings.clr(), Strings.bhd());

            // If desired, also post our string to the console output event.
            if (toConsole)
            {
                RaiseMessageLogged(new LogMessageEventArgs(message));
            }

            // Stamp our string with the time and log it, dropping the kind of repeated message caused by threads.
            string timeStamp = ViewSettings.DetailedLogStamps ? DateFormatting.DetailedTimeStamp(DateTime.Now) : DateTime.Now.ToString(Strings.cls());
            // The comparison includes the timestamp, so only identical messages within the same
            // timestamp resolution are dropped.
            string line = timeStamp + Strings.brv() + message;
            if (line == lastLogLine) return;
            // lastLogLine is updated even when file logging is off, so a repeat sent right after
            // logging resumes is still dropped.
            lastLogLine = line;
            if (logEnabled && LogWriter != null)
            {
                try
                {
                    // Locking the writer keeps logLines and the file in the same order when
                    // several threads log at once.
                    lock (LogWriter)
                    {
                        // Shutdown may have closed the writer while this thread waited for it.
                        if (!logEnabled) return;
                        logLines.Add(line);
                        LogWriter.WriteLine(line);
                        // Flushing every line keeps the file complete if the process ends without
                        // Shutdown.
                        LogWriter.Flush();
                    }
                    // Raised outside the lock so a handler that logs again cannot deadlock on the
                    // writer.
                    RaiseStatusChanged(new LogMessageEventArgs(line));
                }
                catch (Exception) { }
            }
        }

        // Add a search path.
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void
            AddEntry(SearchPath entry)
        { LogMessage(Strings.clt() + entry.FolderPath + Strings.boh(), false); lock (entries) entries.Add(entry); }

        // Remove a search path, or note that it's missing.
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static bool
            RemoveEntry(SearchPath entry)
        { LogMessage(Strings.clu() + entry.FolderPath + Strings.boh(), false); lock (entries) { return entries.Remove(entry); } }

        // Move a search path one place up or down.
        internal static bool MoveEntry(SearchPath entry, bool up)
        {
            bool moved = false;
            lock (entries)
            {
                // If the entry is missing, IndexOf returns -1 and neither branch moves anything.
                int index = entries.IndexOf(entry);
                if (up)
                {
                    if (index > 0)
                    {
                        // Remove then Insert at the shifted index. For example, moving index 2 up
                        // removes it and reinserts at 1.
                        entries.Remove(entry);
                        entries.Insert(index - 1, entry);
                        moved = true;
                    }
                }
                else
                {
                    // Count - 1 is the last index, which cannot move down. This also rejects -1
                    // for a missing entry.
                    if (index >= 0 && index < entries.Count - 1)
                    {
                        entries.Remove(entry);
                        entries.Insert(index + 1, entry);
                        moved = true;
                    }
                }
                return moved;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void LogText(string text)
        { RaiseMessageLogged(new LogMessageEventArgs(text)); }

        // Event that's delivered whenever we have a new string to log.
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void AddMessageLoggedHandler(EventHandler<LogMessageEventArgs> handler)
        { EventHandler<LogMessageEventArgs> current = messageLogged, previous; do { previous = current; EventHandler<LogMessageEventArgs> combined = (EventHandler<LogMessageEventArgs>)Delegate.Combine(previous, handler); current = Interlocked.CompareExchange(ref messageLogged, combined, previous); } while ((object)current != previous); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void RemoveMessageLoggedHandler(EventHandler<LogMessageEventArgs> handler)
        { EventHandler<LogMessageEventArgs> current = messageLogged, previous; do { previous = current; EventHandler<LogMessageEventArgs> combined = (EventHandler<LogMessageEventArgs>)Delegate.Remove(previous, handler); current = Interlocked.CompareExchange(ref messageLogged, combined, previous); } while ((object)current != previous); }
        internal static void RaiseMessageLogged(LogMessageEventArgs args)
        { messageLogged?.Invoke(null, args); }

        // Event that's delivered whenever a line was written to the log.
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void AddStatusChangedHandler(EventHandler<LogMessageEventArgs> handler)
        { EventHandler<LogMessageEventArgs> current = statusChanged, previous; do { previous = current; EventHandler<LogMessageEventArgs> combined = (EventHandler<LogMessageEventArgs>)Delegate.Combine(previous, handler); current = Interlocked.CompareExchange(ref statusChanged, combined, previous); } while ((object)current != previous); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void RemoveStatusChangedHandler(EventHandler<LogMessageEventArgs> handler)
        { EventHandler<LogMessageEventArgs> current = statusChanged, previous; do { previous = current; EventHandler<LogMessageEventArgs> combined = (EventHandler<LogMessageEventArgs>)Delegate.Remove(previous, handler); current = Interlocked.CompareExchange(ref statusChanged, combined, previous); } while ((object)current != previous); }
        internal static void RaiseStatusChanged(LogMessageEventArgs args)
        { statusChanged?.Invoke(null, args); }

        // Beep to report success or a warning, if sounds are enabled or the beep is forced.
        internal static void PlaySuccessSound(bool force = false)
        { if (force || (CurrentSettings.EnableSounds && !FileBadger.MainForm.IsMainWindowActive())) { Console.Beep(800, 200); Console.Beep(1000, 200); } }
        internal static void PlayWarningSound(bool force = false)
        { if (force || (CurrentSettings.EnableSounds && !FileBadger.MainForm.IsMainWindowActive())) { Console.Beep(700, 200); } }
        internal static void PlayNotificationSound(bool success, bool force = false)
        { if (success) { PlaySuccessSound(force); } else { PlayWarningSound(force); } }

        // Pick a subfolder of our data folder, creating it if needed.
        private static void CreateSubfolder(ref string folder, string name)
        {
            // The ref parameter lets one helper set viewFolder, programFolder or exportFolder.
            folder = Path.Combine(DataFolder, name);
            // CreateDirectory does nothing if the folder exists, so this is safe on every start.
            Directory.CreateDirectory(folder);
        }

        // Figure out and create the directories we'll use.
        internal static void Initialize()
        {
            // Pick the per-user, local application-data directory, and create it just in case it doesn't exist already.
            DataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Strings.bjo());
            Directory.CreateDirectory(DataFolder);
            // Later relative paths resolve against the data folder.
            Directory.SetCurrentDirectory(DataFolder);

            o.kv();

            n.kc = DataFolder + Strings.clv();

            // The subfolders must exist before the log file and settings file are opened inside
            // them.
            CreateSubfolder(ref viewFolder, Strings.clw());
            CreateSubfolder(ref programFolder, Strings.clx());
            CreateSubfolder(ref exportFolder, Strings.cly());

            // Create our log file.
            LogFilePath = Path.Combine(GetViewFolder(), Strings.clz() + Formatting.LogFileTimeStamp() + Strings.cma());
            // Append mode keeps earlier lines if the same log file name is reused.
            LogWriter = new StreamWriter(LogFilePath, true);
            // Set only after the writer opens, so nothing is logged to a null writer.
            logEnabled = true;

            // Create our settings file manager.
            settingsFile = new HistoryFile(GetSettingsFilePath(), 10);

            // Read our settings file.
            LoadSettings();

            // If we don't have settings now, create them.
            if (CurrentSettings == null)
            {
                CurrentSettings = new UserSettings();

                // We should also have one search path.
                if (entries.Count == 0) entries.Add(new SearchPath()
                {
                    FolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal)
                });
            }

            // Reset here so the start time reflects the end of setup, not static initialization.
            StartTime = DateTime.Now;

            // Dump our configuration to the log file to help us diagnose things.
            LogMessage(Strings.cmb() + string.Format(Strings.cmc(), Formatting.ProgramVersion(), GetDebugEnabled() ? Strings.cmd() : string.Empty) + Strings.cme() + DateFormatting.BuildTime() + Strings.cmf(), false);
            LogMessage(Strings.cmg() + ca.ajl(), false);

            // Must follow LoadSettings, since the splash position comes from the loaded geometry.
            FileBadger.SplashScreen.DataPath = GetProgramFolder();
            if (CurrentSettings.ShowSplashScreen)
            {
                FileBadger.SplashScreen.ShowSplashScreen(CurrentSettings.MainWindowGeometry.Location);
            }
            FileBadger.SplashScreen.SetStatus(Strings.cmh());
        }

        // Read our settings file.
        static void LoadSettings()
        {
            // Each line is parsed alone, and a bad line is logged and skipped without stopping the
            // rest.
            string[] lines = settingsFile.LoadEntries();
            if (lines.Length > 0)
            {
                foreach (string line in lines)
                {
                    try
                    {
                        if (line.StartsWith(FileVersionTag))
                        {
                            // newVersion stays true unless the stored version equals the current
                            // one.
                            if (TimeSpanParser.AfterPrefix(line, FileVersionTag) == Formatting.ProgramVersion().ToString()) newVersion = false;
                        }
                        else if (line.StartsWith(ProgramSettingsTag))
                        {
                            // If this section appears twice, the last one wins.
                            CurrentSettings = new UserSettings(TimeSpanParser.AfterPrefix(line, ProgramSettingsTag));
                        }
                        else if (line.StartsWith(ViewManagerTag))
                        {
                            ViewSettings.Deserialize(TimeSpanParser.AfterPrefix(line, ViewManagerTag));
                        }
                        else if (line.StartsWith(SearchFolderTag))
                        {
                            string entry = TimeSpanParser.AfterPrefix(line, SearchFolderTag);
                            // Entries are added in file order, which is the saved list order.
                            entries.Add(new SearchPath(entry));
                        }
                    }
                    catch (Exception ex)
                    {
                        LogMessage(Strings.cmm() + line + Strings.cmn() + ex.Message + Strings.btb(), false);
                    }
                }
            }
        }

        // Write our settings file.
        internal static void SaveSettings()
        {
            // The version line is written first, ahead of the other sections.
            var text = FileVersionTag + Formatting.ProgramVersion();
            text += Environment.NewLine + ProgramSettingsTag + CurrentSettings.Serialize();
            text += Environment.NewLine + ViewManagerTag + ViewSettings.Serialize();
            // Serialized under the lock so a concurrent move or removal cannot change the list
            // mid-loop.
            lock (entries)
            {
                foreach (var entry in entries) text += Environment.NewLine + SearchFolderTag + entry.Serialize();
            }

            settingsFile.SaveEntries(text);
        }

        // Save our settings unless told otherwise, and close the log.
        internal static void Shutdown(bool skipSave)
        {
            // Set before saving so other code can see that shutdown has begun.
            shuttingDown = true;
            if (!skipSave)
            {
                SaveSettings();
            }
            if (LogWriter != null && logEnabled)
            {
                // This last line is written before logEnabled is cleared, otherwise it would be
                // dropped.
                LogMessage(Strings.cms(), false);
                // Under the writer's lock, so a line another thread is writing is finished first.
                lock (LogWriter)
                {
                    logEnabled = false;
                    LogWriter.Close();
                    // Nulled so later LogMessage calls skip the closed writer.
                    LogWriter = null;
                }
            }
        }

        // Whether our instance is shutting down.
        internal static bool shuttingDown = false;
    }
}
