using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Caching;
using Localization;

namespace FileBadger.Evaluation
{
    /// <summary>
    /// Searches the included folders for files matching an expression.
    /// </summary>
    class DirectoryScanner : ScanTaskBase
    {
        #region Properties

        private int _FileCount;
        private DateTime _SearchStartTime;
        private bool _MatchCase;
        private ConditionBase _SearchExpression;
        private string _Expression = string.Empty;
        /// <summary>
        /// Shared with the grid, which reads it under the same lock while this scanner adds to it
        /// on a background thread.
        /// </summary>
        internal ResultList<FileEntry> results = new ResultList<FileEntry>();
        internal string currentPath = string.Empty;

        internal int GetFileCount()
        {
            return _FileCount;
        }

        private void SetFileCount(int count)
        {
            _FileCount = count;
        }

        internal TimeSpan GetElapsed()
        {
            return DateTime.Now - _SearchStartTime;
        }

        #endregion

        #region Search

        internal void Start(string expression, bool matchCase)
        {
            ResetState();

            //Nothing to do?
            if (string.IsNullOrEmpty(expression))
            {
                NotifyException(Strings.SearchExpressionInvalidMessage());
                return;
            }

            _Expression = expression;
            _MatchCase = matchCase;
            _SearchStartTime = DateTime.Now;

            SetFileCount(0);
            lock (results)
            {
                results.items = new List<FileEntry>();
            }

            foreach (SearchPath entry in Session.GetEntriesSnapshot())
            {
                // Each folder's count of matches is reset before each run, then incremented as
                // matches are added.
                entry.MatchCount = 0;
            }

            SearchNotifyStarted();
        }

        internal override void ResetState()
        {
            base.ResetState();
            _SearchExpression = null;
        }

        internal override void Execute()
        {
            try
            {
                // The expression is compiled on the worker thread so syntax errors surface through
                // the exception handlers below.
                _SearchExpression = FileSearcher.Create(_Expression, !_MatchCase);

                //Dummy to trigger exceptions
                if (_SearchExpression != null)
                {
                    VariableNameValidator validator = new VariableNameValidator();
                    // The validator runs only so invalid variable names throw here, before any
                    // folder is walked.
                    _SearchExpression.Accept(validator);
                }

                Traverse();
            }
            catch (EvaluationException exception)
            {
                NotifyException(Strings.SearchGeneralExceptionMessage() + Environment.NewLine + exception.Details);
            }
            catch (Exception exception)
            {
                NotifyException(Strings.SearchGeneralExceptionMessage() + Environment.NewLine + exception.Message);
            }

            GC.Collect();
        }

        internal override void Cleanup()
        {
            base.NotifyTerminated();

            // Clearing results after termination means any later lock on it will throw, so nothing
            // may use the scanner after cleanup.
            results = null;

            GC.Collect();
        }

        private bool AboveLimits()
        {
            bool res = IsTerminationRequested();

            if (!res)
            {
                lock (results)
                {
                    // The limit is checked under the lock because matches are appended to the same
                    // list.
                    res = (results.items.Count >= Session.CurrentSettings.MaxResults);
                }
            }

            return res;
        }

        private void Traverse()
        {
            Session.LogMessage(Strings.SearchStartingPrefix()
                + _Expression + Strings.SearchMatchCasePrefix() + _MatchCase.ToString() + Strings.SearchStartingSuffix(), false);

            foreach (SearchPath entry in Session.GetEntriesSnapshot())
            {
                if (AboveLimits()) break;

                Session.LogMessage((entry.Included ? Strings.SearchFolderIncluded() : Strings.SearchFolderExcluded()) + Strings.SearchFolderSeparator() + entry.FolderPath, false);
                if (entry.Included) TraverseLevel(entry, entry.FolderPath);
            }

            int resultCount = 0;
            lock (results)
            {
                resultCount = results.items.Count;
            }

            // The limit message appears only when the cap was reached by matching, not when the
            // user stopped the scan.
            if ((resultCount >= Session.CurrentSettings.MaxResults) && (!IsTerminationRequested())) Session.LogMessage(Strings.SearchMaxResultsReached(), false);

            Session.LogMessage(Strings.SearchDonePrefix()
                + (AboveLimits() ? Strings.SearchAbortedText() : Strings.SearchCompletedText()) + Strings.SearchFilesPrefix()
                + Formatting.FormatCount(Strings.CountFormat(), GetFileCount()) + Strings.SearchFilesSuffix()
                + Formatting.FormatCount(Strings.CountFormat(), resultCount) + Strings.SearchResultsSuffix()
                + DateFormatting.TimeString(GetElapsed(), false), false);
        }

        private void TraverseLevel(SearchPath entry, string path)
        {
            // The lock is taken on the old string instance, and the field is replaced inside it,
            // so readers and writers may lock different objects.
            lock (currentPath)
            {
                currentPath = path;
            }

            System.IO.DirectoryInfo di = new DirectoryInfo(path);

            //First go a level deeper
            try
            {
                // Subfolders are walked first in name order, depth-first, so a folder's own files
                // are scanned only after all its descendants.
                foreach (DirectoryInfo subdirectory in di.GetDirectories().OrderBy(d => d.Name))
                {
                    if (AboveLimits()) return;

                    TraverseLevel(entry, subdirectory.FullName);
                }
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (Exception exception)
            {
                Session.LogMessage(Strings.SearchDirectoryExceptionMessagePrefix() + di.FullName + Strings.SearchDirectoryExceptionMessageSuffix() + exception.Message + Strings.SearchDirectoryExceptionMessageSuffix2(), false);
            }

            //Search in files of subdirectory if meta data matches
            string p = path.Substring(entry.FolderPath.Length).TrimStart(Path.DirectorySeparatorChar);
            FixedVariableResolver folderResolver = new FixedVariableResolver(p);
            // The relative folder path is tested first; if the expression already fails on it, the
            // folder's files are never read.
            if (_SearchExpression.Evaluate(folderResolver).Code == FilterResult.ResultCode.Fail) return;

            foreach (FileRecord file in FileRecord.Enumerate(di.FullName, Strings.Wildcard(), SearchOption.TopDirectoryOnly).OrderBy(f => f.Name))
            {
                if (AboveLimits()) return;

                FileEntry item = new FileEntry()
                    {
                        attributes = file.Attributes,
                        creationTime = file.GetCreationTime(),
                        lastAccessTime = file.GetLastAccessTime(),
                        lastWriteTime = file.GetLastWriteTime(),
                        size = file.Length,
                        fileName = file.Name,
                        rootFolder = entry,
                        directory = di.FullName.Substring(entry.FolderPath.Length).TrimStart(Path.DirectorySeparatorChar)
                    };

                FileVariableResolver fileResolver = new FileVariableResolver(item);
                // Every file examined is counted, matched or not, and reported as the file total.
                SetFileCount(GetFileCount() + 1);

                if (_SearchExpression.Matches(fileResolver))
                {
                    lock (results)
                    {
                        // Rechecked under the lock so the limit holds even though AboveLimits ran
                        // earlier without it.
                        if (results.items.Count < Session.CurrentSettings.MaxResults)
                        {
                            results.items.Add(item);
                            entry.MatchCount++;
                        }
                    }
                }
            }
        }

        #endregion
    }
}
