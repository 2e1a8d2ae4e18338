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
                    if (tag == Strings.cmw())
                        WindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), value);
                    else if (tag == Strings.cmx())
                        MainWindowGeometry = new ee(value);

                    // General stuff.
                    else if (tag == Strings.cmy())
                        ShowSplashScreen = bool.Parse(value);
                    else if (tag == Strings.cmz())
                        EnableTooltips = bool.Parse(value);
                    else if (tag == Strings.cna())
                        EnableSounds = bool.Parse(value);
                    else if (tag == Strings.cnb())
                        AskToClose = bool.Parse(value);
                    else if (tag == Strings.cnc())
                        AskToRemove = bool.Parse(value);
                    else if (tag == Strings.cnd())
                        FontSize = TimeSpanParser.ayn(value);
                    else if (tag == Strings.cne())
                        SearchPanelHeight = int.Parse(value);
                    else if (tag == Strings.cnf())
                        ShowSampleQueries = bool.Parse(value);

                    // Search-term parameters.
                    else if (tag == Strings.cng())
                        LastNamedQuery = TimeSpanParser.ays(value).Trim();
                    else if (tag == Strings.cnh())
                        ShowFindBarInSearchHelp = bool.Parse(value);
                    else if (tag == Strings.cni())
                        SearchHelpMatchCase = bool.Parse(value);
                    else if (tag == Strings.cnj())
                        MatchAny = bool.Parse(value);

                    // Last simple-search terms.
                    else if (tag == Strings.cnk())
                        SimpleSearchFileName = TimeSpanParser.ays(value).Trim();
                    else if (tag == Strings.cnl())
                        SimpleSearchFileFolder = TimeSpanParser.ays(value).Trim();
                    else if (tag == Strings.cnm())
                        SimpleSearchFileNameEnabled = bool.Parse(value);
                    else if (tag == Strings.cnn())
                        SimpleSearchFromDateTime = TimeSpanParser.ayj(value);
                    else if (tag == Strings.cno())
                        SimpleSearchUseFromDateTime = bool.Parse(value);
                    else if (tag == Strings.cnp())
                        SimpleSearchToDateTime = TimeSpanParser.ayj(value);
                    else if (tag == Strings.cnq())
                        SimpleSearchUseFromLength = bool.Parse(value);
                    else if (tag == Strings.cnr())
                        SimpleSearchToLength = int.Parse(value);
                    else if (tag == Strings.cns())
                        SimpleSearchUseToLength = bool.Parse(value);
                    else if (tag == Strings.cnt())
                        SimpleSearchFromLength = int.Parse(value);
                    else if (tag == Strings.cnu())
                        SimpleSearchLengthUnits = value;
                    else if (tag == Strings.cnv())
                        SimpleSearch = bool.Parse(value);
                    else if (tag == Strings.cnw())
                        SimpleSearchFileFolderEnabled = bool.Parse(value);

                    // Last used columns for the results view.
                    else if (tag == Strings.cnx())
                        VisibleResultColumns = (ResultColumns)Enum.Parse(typeof(ResultColumns), value);
                    else if (tag == Strings.cny())
                        MaxResults = int.Parse(value);
                }
            }
        }

        // Compile us into a string.
        internal string Serialize()
        {
            // Text values are encoded before joining, so a value containing ';' does not split a
            // field when read back.
            return Strings.bee() + TimeSpanParser.ayq(Strings.cmw(), Enum.Format(typeof(FormWindowState), WindowState, Strings.cnz()))
            + Strings.coa() + TimeSpanParser.ayq(Strings.cmx(), MainWindowGeometry.bci()) // Geometry.
            + Strings.coa() + TimeSpanParser.ayj(Strings.cmy(), ShowSplashScreen) + Strings.coa() + TimeSpanParser.ayj(Strings.cmz(), EnableTooltips) + Strings.coa() + TimeSpanParser.ayj(Strings.cna(), EnableSounds) + Strings.coa() + TimeSpanParser.ayj(Strings.cnb(), AskToClose)
            + Strings.coa() + TimeSpanParser.ayj(Strings.cnc(), AskToRemove) + Strings.coa() + TimeSpanParser.ayj(Strings.cnf(), ShowSampleQueries) + Strings.coa() + TimeSpanParser.ayq(Strings.cnd(), TimeSpanParser.ayj(FontSize)) + Strings.coa() + TimeSpanParser.ayj(Strings.cne(), SearchPanelHeight)
            + Strings.coa() + TimeSpanParser.ayq(Strings.cng(), TimeSpanParser.ayu(LastNamedQuery.Trim())) + Strings.coa() + TimeSpanParser.ayj(Strings.cnh(), ShowFindBarInSearchHelp) + Strings.coa() + TimeSpanParser.ayj(Strings.cni(), SearchHelpMatchCase) + Strings.coa() + TimeSpanParser.ayj(Strings.cnj(), MatchAny)
            + Strings.coa() + TimeSpanParser.ayq(Strings.cnk(), TimeSpanParser.ayu(SimpleSearchFileName.Trim()))
            + Strings.coa() + TimeSpanParser.ayq(Strings.cnl(), TimeSpanParser.ayu(SimpleSearchFileFolder.Trim())) + Strings.coa() + TimeSpanParser.ayj(Strings.cnm(), SimpleSearchFileNameEnabled)
            + Strings.cob() + TimeSpanParser.ayj(SimpleSearchFromDateTime) + Strings.coa() + TimeSpanParser.ayj(Strings.cno(), SimpleSearchUseFromDateTime)
            + Strings.coc() + TimeSpanParser.ayj(SimpleSearchToDateTime) + Strings.coa() + TimeSpanParser.ayj(Strings.cns(), SimpleSearchUseToLength) + Strings.coa() + TimeSpanParser.ayj(Strings.cnt(), SimpleSearchFromLength) + Strings.coa() + TimeSpanParser.ayj(Strings.cnq(), SimpleSearchUseFromLength) + Strings.coa() + TimeSpanParser.ayj(Strings.cnr(), SimpleSearchToLength) + Strings.coa() + TimeSpanParser.ayq(Strings.cnu(), SimpleSearchLengthUnits) + Strings.coa() + TimeSpanParser.ayj(Strings.cnv(), SimpleSearch) + Strings.coa() + TimeSpanParser.ayj(Strings.cnw(), SimpleSearchFileFolderEnabled) + Strings.coa() + TimeSpanParser.ayq(Strings.cnx(), Enum.Format(typeof(ResultColumns), VisibleResultColumns, Strings.cnz())) + Strings.coa() + TimeSpanParser.ayj(Strings.cny(), MaxResults);
        }
    }
}
