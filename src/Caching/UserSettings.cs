using System.Windows.Forms;
using System.Drawing;
using System;
using FileBadger;
using Localization;

namespace Caching
{
    // A class to save and restore our settings.  Currently stores values in a simple string format that reserves the ';' char as a delimiter, and en/de-codes values where needed.
    class UserSettings
    {
        const char
        // Our delimiter.
            Delimiter = ';';

        #region Setting tags.
        const string
            WindowStateTag = "mainWindowState",
            GeometryTag = "mainViewWindowGeometry",
            SplashScreenTag = "splashScreen",
            EnableTooltipsTag = "enableTooltips",
            EnableSoundsTag = "enableSounds",
            AskToCloseTag = "askToClose",
            AskToRemoveTag = "askToRemove",
            FontSizeTag = "fontSize",
            ShowSampleQueriesTag = "showSampleQueries",
            SearchPanelHeightTag = "searchPanelHeight",
            ShowFindBarTag = "searchHelpShowFindBar",
            SearchHelpMatchCaseTag = "searchHelpMatchCase",
            MaxResultsTag = "maxResults",
            LastNamedQueryTag = "lastNamedQuery",
            MatchCaseTag = "matchCase",
            MatchAnyTag = "matchAny",
            SimpleSearchTag = "simpleSearch",
            FileNameTag = "simpleSearchFileName",
            FileFolderTag = "simpleSearchFileFolder",
            UseFromDateTimeTag = "simpleSearchUseFromDateTime",
            FromDateTimeTag = "simpleSearchFromDateTime",
            UseToDateTimeTag = "simpleSearchUseToDateTime",
            ToDateTimeTag = "simpleSearchToDateTime",
            UseFromLengthTag = "simpleSearchUseFromLength",
            FromLengthTag = "simpleSearchFromLength",
            UseToLengthTag = "simpleSearchUseToLength",
            ToLengthTag = "simpleSearchToLength",
            LengthUnitsTag = "simpleSearchLengthUnits",
            VisibleColumnsTag = "visibleResultColumns";
        #endregion

        #region Window geometry.
        internal FormWindowState WindowState = FormWindowState.Normal;
        /// <summary>
        /// Default window size 788x770 at 100,100 on first run.
        /// </summary>
        internal ee MainWindowGeometry = new ee(new Size(788, 770), new Point(100, 100));
        #endregion

        // Default font sizes.
        internal const float
            FontSizeSmall = 8.25f, // "Original" size.
            FontSizeNormal = 9.0f, // One notch larger size.
            FontSizeLarge = 9.75f, // Two notches larger size.
            FontSizeXLarge = 10.25f;

        // General stuff.
        internal bool EnableTooltips = true;
        internal bool EnableSounds = true;
        internal bool ShowSplashScreen = true;
        internal bool AskToClose = true;
        internal bool AskToRemove = true;
        /// <summary>
        /// The sizes step up from 8.25 to 10.25 points.
        /// </summary>
        internal float FontSize = FontSizeSmall;
        internal int SearchPanelHeight = 0;
        internal bool ShowSampleQueries = true;

        // Searching.
        internal string LastNamedQuery = string.Empty;
        internal bool ShowFindBarInSearchHelp = false;
        internal bool SearchHelpMatchCase = false;
        internal bool MatchAny = true;
        internal string SimpleSearchFileName = string.Empty;
        internal string SimpleSearchFileFolder = string.Empty;
        internal bool SimpleSearchFileNameEnabled = false;
        internal DateTime SimpleSearchFromDateTime = DateTime.MinValue;
        internal bool SimpleSearchUseFromDateTime = false;
        internal DateTime SimpleSearchToDateTime = DateTime.MinValue;
        internal bool SimpleSearchUseToLength = false;
        internal int SimpleSearchFromLength = 0;
        internal bool SimpleSearchUseFromLength = false;
        internal int SimpleSearchToLength = 0;
        /// <summary>
        /// Length units are stored as raw text, with no encoding on save or decoding on load.
        /// </summary>
        internal string SimpleSearchLengthUnits = Strings.byi();
        internal bool SimpleSearch = false;
        internal bool SimpleSearchFileFolderEnabled = false;
        // Waits a second before each splash status change; off, and not saved.
        internal bool ani = false;

        // Last used columns for the results view.
        internal ResultColumns VisibleResultColumns = ResultColumns.All;

        // Max. amt. of search results to show.
        internal int MaxResults = 1000000;

        internal UserSettings() { }
        internal UserSettings(string text)
        {
            // A value that fails to parse throws, and the caller discards all settings on that
            // line.
            string[] parts = (text.Split(Delimiter));
            foreach (string part in parts)
            {
                if (TimeSpanParser.ayj(part, out string tag, out string value))
                {
                    // Main-form state parameters.
                    if (tag == WindowStateTag)
                        WindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), value);
                    else if (tag == GeometryTag)
                        MainWindowGeometry = new ee(value);

                    // General stuff.
                    else if (tag == SplashScreenTag)
                        ShowSplashScreen = bool.Parse(value);
                    else if (tag == EnableTooltipsTag)
                        EnableTooltips = bool.Parse(value);
                    else if (tag == EnableSoundsTag)
                        EnableSounds = bool.Parse(value);
                    else if (tag == AskToCloseTag)
                        AskToClose = bool.Parse(value);
                    else if (tag == AskToRemoveTag)
                        AskToRemove = bool.Parse(value);
                    else if (tag == FontSizeTag)
                        FontSize = TimeSpanParser.ayn(value);
                    else if (tag == SearchPanelHeightTag)
                        SearchPanelHeight = int.Parse(value);
                    else if (tag == ShowSampleQueriesTag)
                        ShowSampleQueries = bool.Parse(value);

                    // Search-term parameters.
                    else if (tag == LastNamedQueryTag)
                        LastNamedQuery = TimeSpanParser.ays(value).Trim();
                    else if (tag == ShowFindBarTag)
                        ShowFindBarInSearchHelp = bool.Parse(value);
                    else if (tag == SearchHelpMatchCaseTag)
                        SearchHelpMatchCase = bool.Parse(value);
                    else if (tag == MatchAnyTag)
                        MatchAny = bool.Parse(value);

                    // Last simple-search terms.
                    else if (tag == FileNameTag)
                        SimpleSearchFileName = TimeSpanParser.ays(value).Trim();
                    else if (tag == FileFolderTag)
                        SimpleSearchFileFolder = TimeSpanParser.ays(value).Trim();
                    else if (tag == Strings.cnm())
                        SimpleSearchFileNameEnabled = bool.Parse(value);
                    else if (tag == FromDateTimeTag)
                        SimpleSearchFromDateTime = TimeSpanParser.ayj(value);
                    else if (tag == UseFromDateTimeTag)
                        SimpleSearchUseFromDateTime = bool.Parse(value);
                    else if (tag == ToDateTimeTag)
                        SimpleSearchToDateTime = TimeSpanParser.ayj(value);
                    else if (tag == UseFromLengthTag)
                        SimpleSearchUseFromLength = bool.Parse(value);
                    else if (tag == ToLengthTag)
                        SimpleSearchToLength = int.Parse(value);
                    else if (tag == UseToLengthTag)
                        SimpleSearchUseToLength = bool.Parse(value);
                    else if (tag == FromLengthTag)
                        SimpleSearchFromLength = int.Parse(value);
                    else if (tag == LengthUnitsTag)
                        SimpleSearchLengthUnits = value;
                    else if (tag == SimpleSearchTag)
                        SimpleSearch = bool.Parse(value);
                    else if (tag == Strings.cnw())
                        SimpleSearchFileFolderEnabled = bool.Parse(value);

                    // Last used columns for the results view.
                    else if (tag == VisibleColumnsTag)
                        VisibleResultColumns = (ResultColumns)Enum.Parse(typeof(ResultColumns), value);
                    else if (tag == MaxResultsTag)
                        MaxResults = int.Parse(value);
                }
            }
        }

        // Compile us into a string.
        internal string Serialize()
        {
            // Text values are encoded before joining, so a value containing ';' does not split a
            // field when read back.
            return Strings.bee() + TimeSpanParser.ayq(WindowStateTag, Enum.Format(typeof(FormWindowState), WindowState, Strings.cnz()))
            + Delimiter + TimeSpanParser.ayq(GeometryTag, MainWindowGeometry.bci()) // Geometry.
            + Delimiter + TimeSpanParser.ayj(SplashScreenTag, ShowSplashScreen) + Delimiter + TimeSpanParser.ayj(EnableTooltipsTag, EnableTooltips) + Delimiter + TimeSpanParser.ayj(EnableSoundsTag, EnableSounds) + Delimiter + TimeSpanParser.ayj(AskToCloseTag, AskToClose)
            + Delimiter + TimeSpanParser.ayj(AskToRemoveTag, AskToRemove) + Delimiter + TimeSpanParser.ayj(ShowSampleQueriesTag, ShowSampleQueries) + Delimiter + TimeSpanParser.ayq(FontSizeTag, TimeSpanParser.ayj(FontSize)) + Delimiter + TimeSpanParser.ayj(SearchPanelHeightTag, SearchPanelHeight)
            + Delimiter + TimeSpanParser.ayq(LastNamedQueryTag, TimeSpanParser.ayu(LastNamedQuery.Trim())) + Delimiter + TimeSpanParser.ayj(ShowFindBarTag, ShowFindBarInSearchHelp) + Delimiter + TimeSpanParser.ayj(SearchHelpMatchCaseTag, SearchHelpMatchCase) + Delimiter + TimeSpanParser.ayj(MatchAnyTag, MatchAny)
            + Delimiter + TimeSpanParser.ayq(FileNameTag, TimeSpanParser.ayu(SimpleSearchFileName.Trim()))
            + Delimiter + TimeSpanParser.ayq(FileFolderTag, TimeSpanParser.ayu(SimpleSearchFileFolder.Trim())) + Delimiter + TimeSpanParser.ayj(Strings.cnm(), SimpleSearchFileNameEnabled)
            + Delimiter + TimeSpanParser.ayq(FromDateTimeTag, TimeSpanParser.ayj(SimpleSearchFromDateTime)) + Delimiter + TimeSpanParser.ayj(UseFromDateTimeTag, SimpleSearchUseFromDateTime)
            + Delimiter + TimeSpanParser.ayq(ToDateTimeTag, TimeSpanParser.ayj(SimpleSearchToDateTime)) + Delimiter + TimeSpanParser.ayj(UseToLengthTag, SimpleSearchUseToLength) + Delimiter + TimeSpanParser.ayj(FromLengthTag, SimpleSearchFromLength) + Delimiter + TimeSpanParser.ayj(UseFromLengthTag, SimpleSearchUseFromLength) + Delimiter + TimeSpanParser.ayj(ToLengthTag, SimpleSearchToLength) + Delimiter + TimeSpanParser.ayq(LengthUnitsTag, SimpleSearchLengthUnits) + Delimiter + TimeSpanParser.ayj(SimpleSearchTag, SimpleSearch) + Delimiter + TimeSpanParser.ayj(Strings.cnw(), SimpleSearchFileFolderEnabled) + Delimiter + TimeSpanParser.ayq(VisibleColumnsTag, Enum.Format(typeof(ResultColumns), VisibleResultColumns, Strings.cnz())) + Delimiter + TimeSpanParser.ayj(MaxResultsTag, MaxResults);
        }
    }
}
