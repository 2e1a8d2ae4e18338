using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Caching;
using FileBadger.Evaluation;
using Xunit;

namespace FileBadger.Tests
{
    [Collection("app")]
    public class SearchTests
    {
        readonly AppFixture app;

        public SearchTests(AppFixture app)
        {
            this.app = app;
        }

        // The number of files the last scan examined.
        static int examined;

        /// <summary>
        /// A DirectoryScanner over the session's folders, as the main window starts it: the
        /// names found, and the message of its failure report, if any.
        /// </summary>
        static string[] Scan(string expression, bool matchCase, out string failure)
        {
            DirectoryScanner scanner = new DirectoryScanner();
            string reported = null;
            ManualResetEventSlim ended = new ManualResetEventSlim();
            scanner.ExceptionReported += message => reported = message;
            scanner.Terminated += () => ended.Set();
            ResultList<FileEntry> results = scanner.results;
            scanner.Start(expression, matchCase);
            Assert.True(!scanner.IsStarted() || ended.Wait(10000), "the scan did not end");
            failure = reported;
            examined = scanner.GetFileCount();
            lock (results) return results.items.Select(entry => entry.fileName).OrderBy(name => name).ToArray();
        }

        static string[] Scan(string expression, bool matchCase = false)
        {
            string failure;
            string[] names = Scan(expression, matchCase, out failure);
            Assert.Null(failure);
            return names;
        }

        [Fact]
        public void TextSearchFindsNamesInAllSubfolders()
        {
            Assert.Equal(new[] { "report1.txt", "Report2.md" }, Scan("$filename contains \"report\""));
        }

        [Fact]
        public void NumericSearchComparesSizes()
        {
            Assert.Equal(new[] { "big.bin", "large.dat" }, Scan("$filesize > $kb.10"));
        }

        [Fact]
        public void BadExpressionAndUnknownVariableReachTheFailureReport()
        {
            string failure;
            Assert.Empty(Scan("$filesize >", false, out failure));
            Assert.Contains(Localization.Strings.SearchGeneralExceptionMessage(), failure);
            Assert.Contains(">", failure);

            Assert.Empty(Scan("$bogus > 1", false, out failure));
            Assert.Contains(Localization.Strings.VariableNotSupported + "$bogus", failure);

            Assert.Empty(Scan("", false, out failure));
            Assert.Equal(Localization.Strings.SearchExpressionInvalidMessage(), failure);
        }

        [Fact]
        public void MatchCaseAppliesToTextOperatorsAndPatterns()
        {
            Assert.Equal(new[] { "report1.txt" }, Scan("$filename startswith \"report\"", true));
            Assert.Equal(new[] { "Report2.md" }, Scan("$filename matches \"^R.*d$\"", true));
            Assert.Equal(new[] { "report1.txt", "Report2.md" }, Scan("$filename matches \"^R\""));
            Assert.Empty(Scan("$fileextension = \".TXT\"", true));
            Assert.Equal(new[] { "notes.txt", "report1.txt" }, Scan("$fileextension = \".TXT\""));
        }

        [Fact]
        public void FolderConditionSkipsOtherFoldersAndUsesPathsBelowTheSearchFolder()
        {
            Assert.Equal(new[] { "large.dat", "notes.txt" }, Scan("$filefolder startswith \"sub" + Path.DirectorySeparatorChar + "deep\""));
            Assert.Equal(2, examined);
            Assert.Equal(new[] { "notes.txt" }, Scan("$filepath endswith \"deeper" + Path.DirectorySeparatorChar + "notes.txt\""));
        }

        [Fact]
        public void NumericConstantsLengthsAndDates()
        {
            Assert.Equal(new[] { "big.bin" }, Scan("$filename.length < 8"));
            string old = app.MakeFile("old.log", 1);
            File.SetLastWriteTime(old, new System.DateTime(2001, 2, 3));
            try
            {
                Assert.Equal(new[] { "old.log" }, Scan("$filelastwritetime < $now - $days.1"));
                Assert.Equal(new[] { "old.log" }, Scan("$filelastwritetime < $datetime.20010204"));
                Assert.Empty(Scan("$filelastwritetime < $datetime.20010203000000"));
            }
            finally
            {
                File.Delete(old);
            }
        }

        [Fact]
        public void ArithmeticHasPrecedenceGroupsLeftToRightAndTimeSpansReadByLength()
        {
            FileVariableResolver record = new FileVariableResolver(new FileEntry { fileName = "a" });
            Assert.Equal(10, Parser.ParseExpression("2*3+4").Evaluate(record));
            Assert.Equal(14, Parser.ParseExpression("2+3*4").Evaluate(record));
            Assert.Equal(5, Parser.ParseExpression("8-2-1").Evaluate(record));
            Assert.Equal(2, Parser.ParseExpression("8/2/2").Evaluate(record));
            Assert.Equal(1, Parser.ParseExpression("-2+3").Evaluate(record));
            Assert.Equal(20, Parser.ParseExpression("(2+3)*4").Evaluate(record));
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(3, Parser.ParseExpression("1.5*2").Evaluate(record));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            Assert.Equal(3900, Parser.ParseExpression("$timespan.15").Evaluate(record));
            Assert.Equal(3690, Parser.ParseExpression("$timespan.1130").Evaluate(record));
            Assert.Equal(86400 + 7200 + 180, Parser.ParseExpression("$timespan.010203").Evaluate(record));
            Assert.Equal(100 * 86400 + 1, Parser.ParseExpression("$timespan.100000001").Evaluate(record));
            Assert.Throws<EvaluationException>(() => Parser.ParseExpression("$timespan.123").Evaluate(record));
        }

        [Fact]
        public void MaxResultsCapsTheCount()
        {
            int saved = Session.CurrentSettings.MaxResults;
            Session.CurrentSettings.MaxResults = 1;
            try
            {
                Assert.Single(Scan("$filename.length > 0"));
            }
            finally
            {
                Session.CurrentSettings.MaxResults = saved;
            }
        }
    }
}
