using System;
using System.Collections.Generic;
using System.IO;

namespace Localization
{
    /// <summary>
    /// The program's strings. The three-letter members stand for text the program keeps hidden;
    /// each returns its own name as a visible placeholder, except the few whose value the code
    /// itself fixes (operators, separators and formats). The readable members hold plain text.
    /// </summary>
    internal static class Strings
    {
        #region Values the code fixes

        internal static string bee() { return string.Empty; }
        internal static string bhd() { return " "; }
        internal static string cod() { return Environment.NewLine; }
        internal static string cln() { return Path.DirectorySeparatorChar.ToString(); }
        internal static string cnz() { return "G"; }
        internal static string crm() { return "R"; }
        internal static string crn() { return "R"; }
        internal static string cls() { return "G"; }
        internal static string boz() { return "+"; }
        internal static string beg() { return "-"; }
        internal static string bpa() { return "*"; }
        internal static string bpb() { return "/"; }
        internal static string bpe() { return "="; }
        internal static string bph() { return ">"; }
        internal static string bpg() { return "<"; }
        internal static string bpf() { return "!="; }
        internal static string bpd() { return "("; }
        internal static string bpc() { return ")"; }
        internal static string cbc() { return "contains"; }
        internal static string csd() { return "startswith"; }
        internal static string cse() { return "endswith"; }
        internal static string csf() { return "matches"; }

        #endregion

        #region Format strings: the placeholder, then one slot per argument

        internal static string bpk() { return nameof(bpk) + " {0} {1}"; }
        internal static string bpy() { return nameof(bpy) + " {0}"; }
        internal static string bpn() { return nameof(bpn) + " {0}"; }
        internal static string bpt() { return nameof(bpt) + " {0}"; }
        internal static string csk() { return nameof(csk) + " {0}"; }
        internal static string bqa() { return nameof(bqa) + " {0}"; }
        internal static string bqb() { return nameof(bqb) + " {0}"; }
        internal static string cro() { return nameof(cro) + " {0}"; }
        internal static string cmc() { return nameof(cmc) + " {0} {1}"; }

        #endregion

        #region Placeholders

        internal static string bep() { return nameof(bep); }
        internal static string biz() { return nameof(biz); }
        internal static string bjo() { return nameof(bjo); }
        internal static string boh() { return nameof(boh); }
        internal static string bpi() { return nameof(bpi); }
        internal static string bpj() { return nameof(bpj); }
        internal static string bpl() { return nameof(bpl); }
        internal static string bpm() { return nameof(bpm); }
        internal static string bpo() { return nameof(bpo); }
        internal static string bpp() { return nameof(bpp); }
        internal static string bpq() { return nameof(bpq); }
        internal static string bpr() { return nameof(bpr); }
        internal static string bps() { return nameof(bps); }
        internal static string bpu() { return nameof(bpu); }
        internal static string bpv() { return nameof(bpv); }
        internal static string bpw() { return nameof(bpw); }
        internal static string bpx() { return nameof(bpx); }
        internal static string bpz() { return nameof(bpz); }
        internal static string brv() { return nameof(brv); }
        internal static string bsj() { return nameof(bsj); }
        internal static string btb() { return nameof(btb); }
        internal static string btl() { return nameof(btl); }
        internal static string byi() { return nameof(byi); }
        internal static string bzh() { return nameof(bzh); }
        internal static string clp() { return nameof(clp); }
        internal static string clq() { return nameof(clq); }
        internal static string clr() { return nameof(clr); }
        internal static string clt() { return nameof(clt); }
        internal static string clu() { return nameof(clu); }
        internal static string clv() { return nameof(clv); }
        internal static string clw() { return nameof(clw); }
        internal static string clx() { return nameof(clx); }
        internal static string cly() { return nameof(cly); }
        internal static string clz() { return nameof(clz); }
        internal static string cma() { return nameof(cma); }
        internal static string cmb() { return nameof(cmb); }
        internal static string cmd() { return nameof(cmd); }
        internal static string cme() { return nameof(cme); }
        internal static string cmf() { return nameof(cmf); }
        internal static string cmg() { return nameof(cmg); }
        internal static string cmh() { return nameof(cmh); }
        internal static string cmm() { return nameof(cmm); }
        internal static string cmn() { return nameof(cmn); }
        internal static string cms() { return nameof(cms); }
        internal static string cmt() { return nameof(cmt); }
        internal static string cnm() { return nameof(cnm); }
        internal static string cnw() { return nameof(cnw); }
        internal static string cpt() { return nameof(cpt); }
        internal static string cpu() { return nameof(cpu); }
        internal static string cpv() { return nameof(cpv); }
        internal static string cpw() { return nameof(cpw); }
        internal static string cqj() { return nameof(cqj); }
        internal static string cqs() { return nameof(cqs); }
        internal static string crp() { return nameof(crp); }
        internal static string crq() { return nameof(crq); }
        internal static string crr() { return nameof(crr); }
        internal static string crs() { return nameof(crs); }
        internal static string crt() { return nameof(crt); }
        internal static string cru() { return nameof(cru); }
        internal static string crv() { return nameof(crv); }
        internal static string crw() { return nameof(crw); }
        internal static string crx() { return nameof(crx); }
        internal static string cry() { return nameof(cry); }
        internal static string crz() { return nameof(crz); }
        internal static string csa() { return nameof(csa); }
        internal static string csb() { return nameof(csb); }
        internal static string csc() { return nameof(csc); }
        internal static string csg() { return nameof(csg); }
        internal static string csh() { return nameof(csh); }
        internal static string csi() { return nameof(csi); }
        internal static string csj() { return nameof(csj); }
        internal static string csl() { return nameof(csl); }
        internal static string cvs() { return nameof(cvs); }
        internal static string cvt() { return nameof(cvt); }
        internal static string cvu() { return nameof(cvu); }
        internal static string cvv() { return nameof(cvv); }
        internal static string cvw() { return nameof(cvw); }
        internal static string cvx() { return nameof(cvx); }
        internal static string cvy() { return nameof(cvy); }
        internal static string cvz() { return nameof(cvz); }
        internal static string cwa() { return nameof(cwa); }
        internal static string cwb() { return nameof(cwb); }
        internal static string cwc() { return nameof(cwc); }
        internal static string cwd() { return nameof(cwd); }
        internal static string cyr() { return nameof(cyr); }
        internal static string cys() { return nameof(cys); }
        internal static string cyt() { return nameof(cyt); }
        internal static string cyu() { return nameof(cyu); }
        internal static string cyv() { return nameof(cyv); }
        internal static string cyw() { return nameof(cyw); }
        internal static string cyx() { return nameof(cyx); }
        internal static string cyy() { return nameof(cyy); }
        internal static string daf() { return nameof(daf); }
        internal static string dag() { return nameof(dag); }
        internal static string dah() { return nameof(dah); }
        internal static string dam() { return nameof(dam); }
        internal static string dan() { return nameof(dan); }

        #endregion

        #region Readable strings

        static readonly Dictionary<string, string> named = new Dictionary<string, string>
        {
            { "Colon", ": " },
            { "Quote", "\"" },
            { "Quote1", "\"." },
            { "Underscore", "_" },
            { "UnderscoreAstrisk", "_*" },
            { "StarredNan", "*" },
            // HistoryFile strips exactly three characters of prefix and one of suffix.
            { "MarkerWithChecksumPrefix", "<#:" },
            { "MarkerWithChecksumSuffix", ">" },
            { "MarkerWithChecksumSum", "<#:{0}>" },
            { "TypeFormatInt32", "D" },
            { "URIEmbeddedHelpRTF", "FileBadger.SearchHelp.rtf" },
            { "ErrCannotReadFile", "Cannot read the file \"" },
            { "ErrCannotWriteFile", "Cannot write the file \"" },
            { "ErrCannotParseChecksumValue", "the checksum is not a number" },
            { "ErrChecksumMismatch", "the checksum does not match the contents" },
            { "ErrInvalidChecksumFormat", "the checksum line is missing or malformed" },
            { "ErrInvalidChecksumFile", "Skipping the damaged file \"" },
            { "ErrNoSlotAvailable", "No copy could be written for \"" },
            { "ErrWriteVerificationFailed", "The written copy did not read back the same: \"" },
            { "NoticeDeleteOldVerFile", "Deleted the old or invalid file \"" },
            { "ErrCannotDeleteOldVerFile", "Cannot delete the old file \"" },
            { "ErrCannotLaunchURL", "Cannot open the link \"" },
            { "HeaderExcluded", "Use" },
            { "HeaderExcludedTooltip", "Checked folders are searched; uncheck a folder to exclude it" },
            { "HeaderItemNo", "#" },
            { "HeaderItemHex", "The folder's number, shown beside each of its results" },
            { "HeaderPath", "Folder" },
            { "HeaderPathPrimaryTooltip", "The folder searched with all its subfolders" },
            { "HeaderPathTooltipKeyUsage", "Double click to open it" },
            { "HeaderPageRange", "Found" },
            { "HeaderPageRangeTooltip", "Files the last search found in this folder" },
            { "TitleHelpForm", "FileBadger Help" },
            { "MenuCloseHelp", "Close help" },
            { "MenuFindInHelp", "Find...\tCtrl+F" },
        };

        internal static string Get(string name) { return named[name]; }

        internal const string Empty = "";
        internal const string TimeConstantSuffix = ".";
        internal const string LengthSuffix = ".length";
        // As long as each of the "$kb.", "$mb." and "$gb." prefixes.
        internal const string FileSizeValuePrefix = "$xb.";
        internal const string DateStringFormat = "yyyyMMdd";
        internal const string DateTimeStringFormat = "yyyyMMddHHmmss";
        // Time-span templates: one unit letter a digit (d, h, m, s); the first unit takes any
        // extra leading digits.
        internal const string TimeSpanHoursMinutesFormat = "hm";
        internal const string TimeSpanHoursMinutesSecondsFormat = "hmss";
        internal const string TimeSpanDaysHoursMinutesFormat = "ddhhmm";
        internal const string TimeSpanDaysHoursMinutesSecondsFormat = "ddhhmmss";
        internal const string DateValueInvalid = "Invalid date value ";
        internal const string TimeSpanValueInvalid = "Invalid number of days ";
        internal const string TimeSpanFormatValueInvalid = "Invalid time span ";
        internal const string FileSizeVariableInvalid = "Invalid file size ";
        internal const string VariableNotSupported = "Unknown variable ";
        internal const string VariableNotSupportedInt = "The variable ";
        internal const string VariableValNotSupportedInt = " cannot be used here.";
        internal const string TryHelpSuggestion = ". See Help for the variables you can use.";
        internal const string LogViewerProgram = "xdg-open";
        internal const string LogFileArgumentsPrefix = "\"";
        internal const string LogFileArgumentsSuffix = "\"";
        internal const string AppLogTitle = "Log";
        internal const string DefaultFormTitle = "FileBadger";
        internal const string HistoryLogViewName = "HistoryLogView";
        internal const string InternalTextLabelName = "InternalTextLabel";
        internal const string AppLogFileNameLabelName = "AppLogFileNameLabel";
        internal const string AppLogFileOpenButtonName = "AppLogFileOpenButton";
        internal const string LogWindowShowHideButtonName = "logWindowShowHideButton";
        internal const string AppLogShowRealtimeCheckboxName = "AppLogShowRealtimeCheckbox";
        internal const string DiagLoggingRichTextBoxName = "DiagLoggingRichTextBox";
        internal const string ApplicationLogFileLabel = "Session started:";
        internal const string ApplicationLogFileButtonOpenText = "&Open";
        internal const string ApplicationLogFileButtonOpenTooltipText = "Open the folder of the log files";
        internal const string ApplicationLogFileButtonShowHideText = "&Hide";
        internal const string ApplicationLogFileButtonShowHideTooltipText = "Hide the log window";
        internal const string ApplicationLogFileCheckboxShowUpdatesInRealtimeText = "Show in real time";

        internal static string Wildcard() { return "*"; }
        internal static string CountFormat() { return "N0"; }
        internal static string SizeFormat() { return "N0"; }
        internal static string FileSizeSuffix() { return " bytes"; }
        internal static string ColumnPadding() { return "  "; }
        internal static string CurrentRowNumberString() { return "?"; }
        internal static string NumberColumnHeader() { return "#"; }
        internal static string NumberColumnDescription() { return "Number of the search folder"; }
        internal static string NumberColumnSample() { return "#"; }
        internal static string DirectoryColumnHeader() { return "Folder"; }
        internal static string DirectoryColumnDescription() { return "Folder of the file, below its search folder"; }
        internal static string FileNameColumnHeader() { return "Name"; }
        internal static string FileNameColumnDescription() { return "Name of the file"; }
        internal static string SizeColumnHeader() { return "Size"; }
        internal static string SizeColumnDescription() { return "Size of the file"; }
        internal static string SizeColumnSample() { return " 1023.9 MB "; }
        internal static string ModificationColumnHeader() { return "Modified"; }
        internal static string ModificationColumnDescription() { return "Last write time"; }
        internal static string CreationColumnHeader() { return "Created"; }
        internal static string CreationColumnDescription() { return "Creation time"; }
        internal static string AccessColumnHeader() { return "Accessed"; }
        internal static string AccessColumnDescription() { return "Last access time"; }
        internal static string AttributesColumnHeader() { return "Attributes"; }
        internal static string AttributesColumnDescription() { return "File attributes"; }
        internal static string AttributesColumnSample() { return " Archive "; }
        internal static string SearchExpressionInvalidMessage() { return "Enter an expression to search for."; }
        internal static string SearchGeneralExceptionMessage() { return "The search failed:"; }
        internal static string SearchStartingPrefix() { return "Search started: "; }
        internal static string SearchMatchCasePrefix() { return " (match case: "; }
        internal static string SearchStartingSuffix() { return ")"; }
        internal static string SearchFolderIncluded() { return "Searching"; }
        internal static string SearchFolderExcluded() { return "Skipping"; }
        internal static string SearchFolderSeparator() { return ": "; }
        internal static string SearchMaxResultsReached() { return "The maximum number of results was reached."; }
        internal static string SearchDonePrefix() { return "Search "; }
        internal static string SearchAbortedText() { return "stopped"; }
        internal static string SearchCompletedText() { return "completed"; }
        internal static string SearchFilesPrefix() { return ": "; }
        internal static string SearchFilesSuffix() { return " files examined, "; }
        internal static string SearchResultsSuffix() { return " found, in "; }
        internal static string SearchDirectoryExceptionMessagePrefix() { return "Cannot read the folder \""; }
        internal static string SearchDirectoryExceptionMessageSuffix() { return "\" ("; }
        internal static string SearchDirectoryExceptionMessageSuffix2() { return ")"; }

        #endregion
    }
}
