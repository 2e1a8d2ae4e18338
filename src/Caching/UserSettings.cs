/*
 * Holds the user's program settings (main window state and geometry, interface options and the
 * last simple-search terms) and converts them to and from one line of tag-value fields joined by
 * ';'. Serialize builds that line with TimeSpanParser.FormatField, passing free text through
 * EncodeText. The string constructor splits the line again and matches each tag in one if/else
 * chain, so field order doesn't matter, a missing tag keeps its default and an unknown one is
 * ignored. Session stores the line after its ProgramSettings: prefix, and when no line yields an
 * instance, Initialize creates a default one.
 */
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
        /// <summary>
        /// Separates fields in the serialized line; a raw value containing this character would be
        /// cut into two parts by the constructor's split.
        /// </summary>
        const char
        // Our delimiter.
            Delimiter = ';';

        #region Setting tags.
        /// <summary>
        /// Keys written before each value; renaming one means values saved under the old name are
        /// ignored on the next load and fall back to defaults. Two of the simple-search flags use
        /// tags from Strings.cnm() and Strings.cnw() instead, on both the read and the write side.
        /// </summary>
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
        /// <summary>
        /// Written with Enum.Format and read with Enum.Parse, so a stored value Enum.Parse can't
        /// read throws and voids the whole settings line.
        /// </summary>
        internal FormWindowState WindowState = FormWindowState.Normal;
        /// <summary>
        /// Default window size is 788 by 770 at 100,100; Session places the splash screen at this
        /// Location, and the value round-trips through WindowGeometry's own Serialize and string
        /// constructor.
        /// </summary>
        internal WindowGeometry MainWindowGeometry = new WindowGeometry(new Size(788, 770), new Point(100, 100));
        #endregion

        // Default font sizes.
        internal const float
            FontSizeSmall = 8.25f, // "Original" size.
            FontSizeNormal = 9.0f, // One notch larger size.
            FontSizeLarge = 9.75f, // Two notches larger size.
            FontSizeXLarge = 10.25f;

        // General stuff.
        internal bool EnableTooltips = true;
        /// <summary>
        /// Sounds play only when this is set and the main window isn't active, unless the caller
        /// forces them.
        /// </summary>
        internal bool EnableSounds = true;
        /// <summary>
        /// Read in Session.Initialize to decide whether to show the splash screen.
        /// </summary>
        internal bool ShowSplashScreen = true;
        internal bool AskToClose = true;
        internal bool AskToRemove = true;
        /// <summary>
        /// Round-trips through FormatFloat and ParseFloat; the constructor accepts any value the
        /// file holds, not just the four sizes above.
        /// </summary>
        internal float FontSize = FontSizeSmall;
        internal int SearchPanelHeight = 0;
        internal bool ShowSampleQueries = true;

        // Searching.
        internal string LastNamedQuery = string.Empty;
        internal bool ShowFindBarInSearchHelp = false;
        internal bool SearchHelpMatchCase = false;
        internal bool MatchAny = true;
        /// <summary>
        /// Trimmed both when written and when read, and passed through EncodeText and DecodeText,
        /// like SimpleSearchFileFolder and LastNamedQuery, so spaces a user typed at either end are
        /// lost.
        /// </summary>
        internal string SimpleSearchFileName = string.Empty;
        internal string SimpleSearchFileFolder = string.Empty;
        internal bool SimpleSearchFileNameEnabled = false;
        /// <summary>
        /// Stays DateTime.MinValue until a date is stored; it is saved through FormatDateTime and
        /// read back through ParseDateTime.
        /// </summary>
        internal DateTime SimpleSearchFromDateTime = DateTime.MinValue;
        internal bool SimpleSearchUseFromDateTime = false;
        internal DateTime SimpleSearchToDateTime = DateTime.MinValue;
        internal bool SimpleSearchUseToLength = false;
        internal int SimpleSearchFromLength = 0;
        internal bool SimpleSearchUseFromLength = false;
        internal int SimpleSearchToLength = 0;
        /// <summary>
        /// Written and read as is, without EncodeText or trimming, so it has to stay free of the
        /// ';' delimiter.
        /// </summary>
        internal string SimpleSearchLengthUnits = Strings.byi();
        internal bool SimpleSearch = false;
        internal bool SimpleSearchFileFolderEnabled = false;
        // Waits a second before each splash status change; off, and not saved.
        internal bool DelaySplashStatus = false;

        // Last used columns for the results view.
        internal ResultColumns VisibleResultColumns = ResultColumns.All;

        // Max. amt. of search results to show.
        internal int MaxResults = 1000000;

        /// <summary>
        /// Leaves every field at its default; Session.Initialize uses this when no settings line
        /// could be loaded.
        /// </summary>
        internal UserSettings() { }
        /// <summary>
        /// Parse errors are not caught here: one bad bool, int, enum or number throws out of the
        /// constructor. The caller then gets no object, and every value in the line is lost, not
        /// only the bad one.
        /// </summary>
        internal UserSettings(string text)
        {
            string[] parts = (text.Split(Delimiter));
            foreach (string part in parts)
            {
                // When a tag appears twice, the last occurrence wins, because each match simply
                // overwrites its field; a line holding the enableSounds tag first with True and
                // then with False leaves EnableSounds false.
                if (TimeSpanParser.TryParseField(part, out string tag, out string value))
                {
                    // Main-form state parameters.
                    if (tag == WindowStateTag)
                        WindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), value);
                    else if (tag == GeometryTag)
                        MainWindowGeometry = new WindowGeometry(value);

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
                        FontSize = TimeSpanParser.ParseFloat(value);
                    else if (tag == SearchPanelHeightTag)
                        SearchPanelHeight = int.Parse(value);
                    else if (tag == ShowSampleQueriesTag)
                        ShowSampleQueries = bool.Parse(value);

                    // Search-term parameters.
                    else if (tag == LastNamedQueryTag)
                        LastNamedQuery = TimeSpanParser.DecodeText(value).Trim();
                    else if (tag == ShowFindBarTag)
                        ShowFindBarInSearchHelp = bool.Parse(value);
                    else if (tag == SearchHelpMatchCaseTag)
                        SearchHelpMatchCase = bool.Parse(value);
                    else if (tag == MatchAnyTag)
                        MatchAny = bool.Parse(value);

                    // Last simple-search terms.
                    else if (tag == FileNameTag)
                        SimpleSearchFileName = TimeSpanParser.DecodeText(value).Trim();
                    else if (tag == FileFolderTag)
                        SimpleSearchFileFolder = TimeSpanParser.DecodeText(value).Trim();
                    else if (tag == Strings.cnm())
                        SimpleSearchFileNameEnabled = bool.Parse(value);
                    else if (tag == FromDateTimeTag)
                        SimpleSearchFromDateTime = TimeSpanParser.ParseDateTime(value);
                    else if (tag == UseFromDateTimeTag)
                        SimpleSearchUseFromDateTime = bool.Parse(value);
                    else if (tag == ToDateTimeTag)
                        SimpleSearchToDateTime = TimeSpanParser.ParseDateTime(value);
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
            // A new field needs an entry here and a matching branch in the constructor, or it
            // won't survive a restart. The write order need not match the read chain, since parts
            // are matched by tag. Both enums go through Enum.Format with the Strings.cnz() format
            // string, which Enum.Parse has to be able to read back.
            return Strings.bee() + TimeSpanParser.FormatField(WindowStateTag, Enum.Format(typeof(FormWindowState), WindowState, Strings.cnz()))
            + Delimiter + TimeSpanParser.FormatField(GeometryTag, MainWindowGeometry.Serialize()) // Geometry.
            + Delimiter + TimeSpanParser.FormatField(SplashScreenTag, ShowSplashScreen) + Delimiter + TimeSpanParser.FormatField(EnableTooltipsTag, EnableTooltips) + Delimiter + TimeSpanParser.FormatField(EnableSoundsTag, EnableSounds) + Delimiter + TimeSpanParser.FormatField(AskToCloseTag, AskToClose)
            + Delimiter + TimeSpanParser.FormatField(AskToRemoveTag, AskToRemove) + Delimiter + TimeSpanParser.FormatField(ShowSampleQueriesTag, ShowSampleQueries) + Delimiter + TimeSpanParser.FormatField(FontSizeTag, TimeSpanParser.FormatFloat(FontSize)) + Delimiter + TimeSpanParser.FormatField(SearchPanelHeightTag, SearchPanelHeight)
            + Delimiter + TimeSpanParser.FormatField(LastNamedQueryTag, TimeSpanParser.EncodeText(LastNamedQuery.Trim())) + Delimiter + TimeSpanParser.FormatField(ShowFindBarTag, ShowFindBarInSearchHelp) + Delimiter + TimeSpanParser.FormatField(SearchHelpMatchCaseTag, SearchHelpMatchCase) + Delimiter + TimeSpanParser.FormatField(MatchAnyTag, MatchAny)
            + Delimiter + TimeSpanParser.FormatField(FileNameTag, TimeSpanParser.EncodeText(SimpleSearchFileName.Trim()))
            + Delimiter + TimeSpanParser.FormatField(FileFolderTag, TimeSpanParser.EncodeText(SimpleSearchFileFolder.Trim())) + Delimiter + TimeSpanParser.FormatField(Strings.cnm(), SimpleSearchFileNameEnabled)
            + Delimiter + TimeSpanParser.FormatField(FromDateTimeTag, TimeSpanParser.FormatDateTime(SimpleSearchFromDateTime)) + Delimiter + TimeSpanParser.FormatField(UseFromDateTimeTag, SimpleSearchUseFromDateTime)
            + Delimiter + TimeSpanParser.FormatField(ToDateTimeTag, TimeSpanParser.FormatDateTime(SimpleSearchToDateTime)) + Delimiter + TimeSpanParser.FormatField(UseToLengthTag, SimpleSearchUseToLength) + Delimiter + TimeSpanParser.FormatField(FromLengthTag, SimpleSearchFromLength) + Delimiter + TimeSpanParser.FormatField(UseFromLengthTag, SimpleSearchUseFromLength) + Delimiter + TimeSpanParser.FormatField(ToLengthTag, SimpleSearchToLength) + Delimiter + TimeSpanParser.FormatField(LengthUnitsTag, SimpleSearchLengthUnits) + Delimiter + TimeSpanParser.FormatField(SimpleSearchTag, SimpleSearch) + Delimiter + TimeSpanParser.FormatField(Strings.cnw(), SimpleSearchFileFolderEnabled) + Delimiter + TimeSpanParser.FormatField(VisibleColumnsTag, Enum.Format(typeof(ResultColumns), VisibleResultColumns, Strings.cnz())) + Delimiter + TimeSpanParser.FormatField(MaxResultsTag, MaxResults);
        }
    }
}
