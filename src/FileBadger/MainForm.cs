using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Caching;
using FileBadger.Evaluation;
using Localization;

namespace FileBadger
{
    /// <summary>
    /// The main window: the search folders above, the expression and the results below, a menu
    /// for the other windows and the options, and a status line.
    /// </summary>
    public class MainForm : Form
    {
        internal static MainForm Instance;

        internal readonly SearchFoldersGridView folderGrid = new SearchFoldersGridView();
        internal readonly FileExpressionSearchGridView resultGrid = new FileExpressionSearchGridView();
        internal readonly TextBox expressionBox = new TextBox();
        internal readonly CheckBox matchCaseBox = new CheckBox();
        internal readonly Button searchButton = new Button();
        internal readonly ToolStripStatusLabel statusLabel = new ToolStripStatusLabel();
        readonly Timer refreshTimer = new Timer();
        internal DirectoryScanner scanner;
        internal HistoryLogView historyLog;
        internal SearchHelpView helpView;
        Action showOptions = delegate { };

        static UserSettings Settings { get { return Session.CurrentSettings; } }

        public MainForm()
        {
            Instance = this;
            Text = Strings.DefaultFormTitle;
            StartPosition = FormStartPosition.Manual;
            // Wide enough for the fixed result columns at the largest font size.
            MinimumSize = new Size(788, 500);
            Bounds = new Rectangle(Settings.MainWindowGeometry.Location, Settings.MainWindowGeometry.Size);
            WindowState = Settings.WindowState;

            SplitContainer split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            folderGrid.Dock = resultGrid.Dock = DockStyle.Fill;
            split.Panel1.Controls.Add(folderGrid);
            split.Panel2.Controls.Add(resultGrid);

            Panel searchPanel = new Panel { Dock = DockStyle.Top, Height = 34, Padding = new Padding(3) };
            expressionBox.Dock = DockStyle.Fill;
            matchCaseBox.Text = "Match &case";
            matchCaseBox.Dock = searchButton.Dock = DockStyle.Right;
            searchButton.Text = "&Search";
            searchButton.AutoSize = true;
            searchButton.Click += (s, e) => StartOrStopSearch();
            searchPanel.Controls.AddRange(new Control[] { expressionBox, new Label { Text = "&Expression:", Dock = DockStyle.Left, AutoSize = true }, matchCaseBox, searchButton });
            AcceptButton = searchButton;

            StatusStrip status = new StatusStrip();
            statusLabel.Text = "Ready";
            status.Items.Add(statusLabel);

            Controls.Add(split);
            Controls.Add(searchPanel);
            Controls.Add(CreateMenu());
            Controls.Add(status);

            folderGrid.ConfigureColumns();
            folderGrid.ReloadItems();
            resultGrid.ConfigureGrid();
            resultGrid.ResetResults();
            resultGrid.EntrySelected += (s, e) => statusLabel.Text = e.GetEntry().GetFullPath();
            resultGrid.EntryActivated += (s, e) => { if (!Formatting.StartItem(e.GetEntry().GetFullPath())) Session.PlayWarningSound(false); };
            refreshTimer.Interval = 250;
            refreshTimer.Tick += (s, e) => ShowSearchProgress();
            ApplyOptions();
        }

        MenuStrip CreateMenu()
        {
            ToolStripMenuItem fontSize = new ToolStripMenuItem("&Font size");
            foreach (float size in new[] { UserSettings.FontSizeSmall, UserSettings.FontSizeNormal, UserSettings.FontSizeLarge, UserSettings.FontSizeXLarge })
            {
                fontSize.DropDownItems.Add(Option(size.ToString(), () => Settings.FontSize == size, on => Settings.FontSize = size));
            }
            ToolStripMenuItem columns = new ToolStripMenuItem("Result &columns");
            foreach (ResultColumns column in new[] { ResultColumns.FileSize, ResultColumns.FileCreationTime, ResultColumns.FileLastWriteTime, ResultColumns.FileLastAccessTime, ResultColumns.FileAttributes })
            {
                columns.DropDownItems.Add(Option(column.ToString(), () => (Settings.VisibleResultColumns & column) != 0, on => Settings.VisibleResultColumns ^= column));
            }

            MenuStrip menu = new MenuStrip();
            menu.Items.Add(new ToolStripMenuItem("&File", null,
                new ToolStripMenuItem("&Export results...", null, (s, e) => ExportResults(), Keys.Control | Keys.E),
                new ToolStripMenuItem("E&xit", null, (s, e) => Close())));
            menu.Items.Add(new ToolStripMenuItem("F&olders", null,
                new ToolStripMenuItem("&Add...", null, (s, e) => AddFolder(), Keys.Control | Keys.N),
                new ToolStripMenuItem("&Remove", null, (s, e) => RemoveFolder()),
                new ToolStripMenuItem("Move &up", null, (s, e) => folderGrid.TryMoveCurrent(true)),
                new ToolStripMenuItem("Move &down", null, (s, e) => folderGrid.TryMoveCurrent(false))));
            menu.Items.Add(new ToolStripMenuItem("&Results", null,
                new ToolStripMenuItem("&Rename...", null, (s, e) => RenameResult(), Keys.F2)));
            menu.Items.Add(new ToolStripMenuItem("&View", null,
                new ToolStripMenuItem("&Log", null, (s, e) => ToggleHistoryLog(), Keys.Control | Keys.L),
                new ToolStripMenuItem("&Help", null, (s, e) => ShowHelp(), Keys.F1)));
            menu.Items.Add(new ToolStripMenuItem("O&ptions", null,
                Option("&Tool tips", () => Settings.EnableTooltips, on => Settings.EnableTooltips = on),
                Option("&Sounds", () => Settings.EnableSounds, on => Settings.EnableSounds = on),
                Option("S&plash screen", () => Settings.ShowSplashScreen, on => Settings.ShowSplashScreen = on),
                Option("Ask before &closing", () => Settings.AskToClose, on => Settings.AskToClose = on),
                Option("Ask before &removing a folder", () => Settings.AskToRemove, on => Settings.AskToRemove = on),
                fontSize, columns));
            return menu;
        }

        /// <summary>
        /// A menu item that shows a setting as its check mark; a click turns it and applies it.
        /// </summary>
        ToolStripMenuItem Option(string text, Func<bool> isOn, Action<bool> turn)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text);
            item.Click += (s, e) => { turn(!item.Checked); ApplyOptions(); };
            showOptions += () => item.Checked = isOn();
            return item;
        }

        internal void ApplyOptions()
        {
            showOptions();
            Formatting.ApplyProgramColors(this);
            folderGrid.SetFont();
            folderGrid.ShowCellToolTips = resultGrid.ShowCellToolTips = Settings.EnableTooltips;
            resultGrid.ResizeColumns();
            foreach (View view in new View[] { historyLog, helpView })
            {
                if (view != null && !view.IsDisposed) ApplyViewSettings(view);
            }
        }

        static void ApplyViewSettings(View view)
        {
            view.ApplyTooltipSettings();
            view.RefreshActiveState();
            view.RenewZoomFactor();
        }

        #region Search folders

        internal void AddFolder()
        {
            using (AddSearchFolderDialog dialog = new AddSearchFolderDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    folderGrid.ReloadItems();
                    folderGrid.SelectLastRow();
                }
            }
        }

        internal void RemoveFolder()
        {
            SearchPath item = folderGrid.GetCurrentItem();
            if (item != null && Settings.AskToRemove && !Messages.Show(this, "Remove \"" + item.FolderPath + "\" from the search folders?", MessageBoxIcon.Question, true)) return;

            folderGrid.RemoveCurrent();
        }

        #endregion

        #region Search and results

        internal void StartOrStopSearch()
        {
            if (scanner != null)
            {
                scanner.Stop();
                return;
            }

            DirectoryScanner started = scanner = new DirectoryScanner();
            started.ExceptionReported += message => BeginInvoke((Action)(() => Messages.Show(this, message, MessageBoxIcon.Warning, false)));
            started.Terminated += () => BeginInvoke((Action)(() => EndSearch(started)));
            resultGrid.SetResults(started.results);
            searchButton.Text = "&Stop";
            refreshTimer.Start();
            started.Start(expressionBox.Text.Trim(), matchCaseBox.Checked);
            if (!started.IsStarted()) EndSearch(started);
        }

        void ShowSearchProgress()
        {
            resultGrid.LoadRows();
            folderGrid.RefreshMatchCountColumn();
        }

        void EndSearch(DirectoryScanner finished)
        {
            if (finished != scanner) return;

            scanner = null;
            refreshTimer.Stop();
            ShowSearchProgress();
            searchButton.Text = "&Search";
            statusLabel.Text = resultGrid.RowCount + " files found";
            Session.PlayNotificationSound(resultGrid.RowCount > 0);
        }

        void ExportResults()
        {
            using (SaveFileDialog dialog = new SaveFileDialog { InitialDirectory = Session.GetExportFolder(), Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK) WriteExport(dialog.FileName);
            }
        }

        internal void WriteExport(string fileName)
        {
            try
            {
                using (StreamWriter writer = new StreamWriter(fileName))
                {
                    resultGrid.WriteExportContent(writer);
                }
            }
            catch (Exception ex)
            {
                Messages.Show(this, ex.Message, MessageBoxIcon.Error, false);
            }
        }

        internal void RenameResult()
        {
            FileEntry entry = resultGrid.GetCurrentEntry();
            if (entry == null)
            {
                Session.PlayWarningSound(false);
                return;
            }
            using (RenameDialog dialog = new RenameDialog())
            {
                dialog.SetCurrentName(entry.fileName);
                if (dialog.ShowDialog(this) != DialogResult.OK || dialog.GetNewName() == entry.fileName) return;

                string oldPath = entry.GetFullPath();
                string newPath = Path.Combine(Path.GetDirectoryName(oldPath), dialog.GetNewName());
                try
                {
                    if (entry.IsDirectory()) Directory.Move(oldPath, newPath);
                    else File.Move(oldPath, newPath);
                    entry.fileName = dialog.GetNewName();
                    Session.LogMessage("Renamed \"" + oldPath + "\" to \"" + newPath + "\"", false);
                    resultGrid.RefreshView();
                    statusLabel.Text = entry.GetFullPath();
                }
                catch (Exception ex)
                {
                    Session.LogMessage("Cannot rename \"" + oldPath + "\": " + ex.Message, false);
                    Messages.Show(this, ex.Message, MessageBoxIcon.Error, false);
                }
            }
        }

        #endregion

        #region Log and help windows

        internal void ToggleHistoryLog()
        {
            if (historyLog == null || historyLog.IsDisposed)
            {
                historyLog = new HistoryLogView();
                historyLog.Show(this);
                ApplyViewSettings(historyLog);
            }
            else
            {
                historyLog.Visible = !historyLog.Visible;
            }
        }

        internal void ShowHelp()
        {
            if (helpView == null || helpView.IsDisposed)
            {
                helpView = new SearchHelpView();
                helpView.Show(this);
                ApplyViewSettings(helpView);
            }
            helpView.Activate();
        }

        internal void CloseHelpFormWithConfirmation()
        {
            if (helpView != null && Messages.Show(helpView, "Close the help window?", MessageBoxIcon.Question, true))
            {
                helpView.Close();
            }
        }

        #endregion

        // True while the main window is the active window.
        internal static bool IsMainWindowActive()
        {
            return Instance != null && ActiveForm == Instance;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            SplashScreen.CloseForm();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (Settings.AskToClose && !Messages.Show(this, "Close FileBadger?", MessageBoxIcon.Question, true))
            {
                e.Cancel = true;
                return;
            }
            scanner?.Stop();
            Settings.WindowState = WindowState == FormWindowState.Minimized ? FormWindowState.Normal : WindowState;
            Rectangle bounds = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;
            Settings.MainWindowGeometry = new WindowGeometry(bounds.Size, bounds.Location);
            base.OnFormClosing(e);
        }

        internal static class Messages
        {
            /// <summary>
            /// Shows a message; with ask it offers Yes and No and tells whether Yes was chosen.
            /// </summary>
            internal static bool Show(IWin32Window owner, string text, MessageBoxIcon icon, bool ask)
            {
                return MessageBox.Show(owner, text, Strings.DefaultFormTitle, ask ? MessageBoxButtons.YesNo : MessageBoxButtons.OK, icon) == DialogResult.Yes;
            }
        }
    }
}
