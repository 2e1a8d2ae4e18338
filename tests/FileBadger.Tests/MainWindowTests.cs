using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Caching;
using Localization;
using Xunit;

namespace FileBadger.Tests
{
    /// <summary>
    /// The jobs of the main window, driven as a user drives them: menus, buttons, dialogs and
    /// message boxes, on the program's UI thread.
    /// </summary>
    [Collection("app")]
    public class MainWindowTests
    {
        readonly AppFixture app;

        public MainWindowTests(AppFixture app)
        {
            this.app = app;
        }

        MainForm Main { get { return app.Main; } }

        string[] Folders()
        {
            return Session.GetEntriesSnapshot().Select(entry => entry.FolderPath).ToArray();
        }

        // Raises a protected handler the way the control's own event would.
        static void Raise(Control control, string method, EventArgs e)
        {
            control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
        }

        string[] ResultNames()
        {
            FileExpressionSearchGridView grid = Main.resultGrid;
            int name = grid.Columns.Cast<DataGridViewColumn>().Single(c => c.HeaderText == Strings.FileNameColumnHeader()).Index;
            return Enumerable.Range(0, grid.RowCount).Select(row => (string)grid.Rows[row].Cells[name].FormattedValue).ToArray();
        }

        [Fact]
        public void AddFolderChecksTheTextThenAddsAndSaves()
        {
            string added = Path.Combine(app.Root, "added");
            Directory.CreateDirectory(added);
            int messages = 0, openAfterErrors = 0;
            bool pickerShown = false;
            Queue<string> refused = new Queue<string>(new[] { "", Path.Combine(app.Root, "missing"), app.Tree, app.Tree + Path.DirectorySeparatorChar });
            Action<Form> enter = null;
            enter = dialog =>
            {
                TextBox text = AppFixture.Find<TextBox>(dialog, Strings.cvx());
                if (refused.Count > 0)
                {
                    string wrong = refused.Dequeue();
                    text.Text = wrong;
                    AppFixture.When(AppFixture.IsMessageBox, box => { messages++; AppFixture.Answer(box, "OK"); });
                    AppFixture.Find<Button>(dialog, Strings.cpv()).PerformClick();
                    // Once the dialog's modal loop has run on, it must still be shown, with its text.
                    AppFixture.When(form => form == dialog, shown => { if (shown.Visible && text.Text == wrong) openAfterErrors++; enter(shown); });
                    return;
                }
                AppFixture.When(form => form.GetType().Name == "DialogForm", picker => { pickerShown = true; picker.Close(); });
                AppFixture.Find<Button>(dialog, Strings.cvy()).PerformClick();
                text.Text = added;
                AppFixture.Find<Button>(dialog, Strings.cpv()).PerformClick();
            };
            app.Ui(() =>
            {
                AppFixture.When(form => form is AddSearchFolderDialog, enter);
                Main.AddFolder();
            });
            try
            {
                Assert.Equal(4, messages);
                Assert.Equal(4, openAfterErrors);
                Assert.True(pickerShown);
                Assert.Equal(new[] { app.Tree, added }, Folders());
                Assert.Equal(2, app.Ui(() => Main.folderGrid.RowCount));
                Assert.Contains(new SearchPath { FolderPath = added }.Serialize(), FreshStart.SaveAndLoad(app));
            }
            finally
            {
                foreach (SearchPath entry in Session.GetEntriesSnapshot().Where(entry => entry.FolderPath == added)) Session.RemoveEntry(entry);
                app.Ui(() => Main.folderGrid.ReloadItems());
            }
        }

        [Fact]
        public void MoveAndRemoveTheCurrentFolder()
        {
            string a = Path.Combine(app.Root, "a"), b = Path.Combine(app.Root, "b");
            Session.AddEntry(new SearchPath { FolderPath = a });
            Session.AddEntry(new SearchPath { FolderPath = b });
            app.Ui(() =>
            {
                Main.folderGrid.ReloadItems();
                Main.folderGrid.CurrentCell = Main.folderGrid.Rows[2].Cells[2];
                Main.folderGrid.TryMoveCurrent(true);
            });
            Assert.Equal(new[] { app.Tree, b, a }, Folders());
            Assert.Equal(b, app.Ui(() => Main.folderGrid.GetCurrentItem().FolderPath));

            app.Ui(() => Main.folderGrid.TryMoveCurrent(true));
            app.Ui(() => Main.folderGrid.TryMoveCurrent(true));
            Assert.Equal(new[] { b, app.Tree, a }, Folders());

            foreach (string answer in new[] { "No", "Yes" })
            {
                app.Ui(() =>
                {
                    AppFixture.When(AppFixture.IsMessageBox, box => AppFixture.Answer(box, answer));
                    Main.RemoveFolder();
                });
            }
            Assert.Equal(new[] { app.Tree, a }, Folders());
            Assert.Equal(2, app.Ui(() => Main.folderGrid.RowCount));

            Session.RemoveEntry(Session.GetEntriesSnapshot().Single(entry => entry.FolderPath == a));
            app.Ui(() => Main.folderGrid.ReloadItems());
        }

        [Fact]
        public void SearchShowsResultsAndCountsAndReportsABadExpression()
        {
            app.Search("$filename contains \"report\"");
            Assert.Equal(new[] { "report1.txt", "Report2.md" }, ResultNames().OrderBy(n => n));
            Assert.Equal("2", app.Ui(() => Main.folderGrid.Rows[0].Cells[3].FormattedValue.ToString()));
            Assert.Equal("&Search", app.Ui(() => Main.searchButton.Text));

            bool reported = false;
            app.Ui(() => AppFixture.When(AppFixture.IsMessageBox, box => { reported = true; AppFixture.Answer(box, "OK"); }));
            app.Search("$bogus > 1");
            AppFixture.WaitFor(() => reported);
            Assert.Empty(ResultNames());
        }

        [Fact]
        public void ExcludedFoldersAreNotSearched()
        {
            app.Ui(() => Raise(Main.folderGrid, "OnCellContentClick", new DataGridViewCellEventArgs(0, 0)));
            app.Search("$filesize > 0");
            app.Ui(() => Raise(Main.folderGrid, "OnCellContentClick", new DataGridViewCellEventArgs(0, 0)));
            Assert.Empty(ResultNames());
        }

        [Fact]
        public void HeaderClicksSortTheResults()
        {
            app.Search("$filesize > 0");
            string[] ascending = { "big.bin", "large.dat", "notes.txt", "report1.txt", "Report2.md" };
            MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
            int name = app.Ui(() => Main.resultGrid.Columns.Cast<DataGridViewColumn>().Single(c => c.HeaderText == Strings.FileNameColumnHeader()).Index);

            app.Ui(() => Raise(Main.resultGrid, "OnColumnHeaderMouseClick", new DataGridViewCellMouseEventArgs(name, -1, 0, 0, click)));
            Assert.Equal(ascending.Reverse(), app.Ui(ResultNames));
            app.Ui(() => Raise(Main.resultGrid, "OnColumnHeaderMouseClick", new DataGridViewCellMouseEventArgs(name, -1, 0, 0, click)));
            Assert.Equal(ascending, app.Ui(ResultNames));
        }

        [Fact]
        public void ExportWritesAHeaderLineAndALinePerResult()
        {
            app.Search("$filename contains \"report\"");
            string file = Path.Combine(app.Root, "export.txt");
            app.Ui(() => Main.WriteExport(file));
            string[] lines = File.ReadAllLines(file);
            Assert.Equal(3, lines.Length);
            Assert.Equal(string.Join("\t", app.Ui(() => Main.resultGrid.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText).ToArray())), lines[0]);
            Assert.Contains(lines, line => line.StartsWith("1\t\treport1.txt\t6 B\t"));
            Assert.Contains(lines, line => line.StartsWith("1\tsub\tReport2.md\t2 B\t"));
        }

        [Fact]
        public void RenameMovesTheFileAndTheEntryFollowsAndAFailureIsShown()
        {
            string original = app.MakeFile("torename.txt", 1);
            string renamed = Path.Combine(app.Tree, "renamed.txt");
            app.Search("$filename startswith \"torename\"");
            Action<string> rename = name => app.Ui(() =>
            {
                AppFixture.When(form => form is RenameDialog, dialog =>
                {
                    AppFixture.When(AppFixture.IsMessageBox, box => AppFixture.Answer(box, "OK"));
                    AppFixture.Find<TextBox>(dialog, Strings.cyv()).Text = name;
                    AppFixture.Find<Button>(dialog, Strings.cpv()).PerformClick();
                });
                Main.RenameResult();
            });
            try
            {
                rename("renamed.txt");
                Assert.False(File.Exists(original));
                Assert.True(File.Exists(renamed));
                Assert.Equal(new[] { "renamed.txt" }, app.Ui(ResultNames));
                Assert.Equal(renamed, app.Ui(() => Main.statusLabel.Text));

                rename("big.bin");
                Assert.True(File.Exists(renamed));
                Assert.Equal(new[] { "renamed.txt" }, app.Ui(ResultNames));
            }
            finally
            {
                File.Delete(renamed);
            }
        }

        [Fact]
        public void LogWindowShowsTheLinesLoggedBeforeAndAfterItOpens()
        {
            Session.LogMessage("logged before the window", false);
            app.Ui(() => Main.ToggleHistoryLog());
            HistoryLogView log = Main.historyLog;
            RichTextBox box = app.Ui(() => AppFixture.Find<RichTextBox>(log, Strings.DiagLoggingRichTextBoxName));
            Session.LogMessage("logged while it is open", false);
            AppFixture.WaitFor(() => app.Ui(() => box.Text).Contains("logged while it is open"));
            Assert.Contains("logged before the window", app.Ui(() => box.Text));

            // A line that arrives while the main window is active leaves the user's selection.
            app.Ui(() => box.Select(5, 3));
            AppFixture.SetActiveWindow(app.Ui(() => Main.Handle));
            AppFixture.WaitFor(() => app.Ui(() => MainForm.IsMainWindowActive()));
            Session.LogMessage("logged while the main window is active", false);
            AppFixture.WaitFor(() => app.Ui(() => box.Text).Contains("logged while the main window is active"));
            AppFixture.SetActiveWindow(IntPtr.Zero);
            Assert.Equal(new[] { 5, 3 }, app.Ui(() => new[] { box.SelectionStart, box.SelectionLength }));
            AppFixture.WaitFor(() => !app.Ui(() => MainForm.IsMainWindowActive()));

            app.Ui(() => AppFixture.Find<CheckBox>(log, Strings.AppLogShowRealtimeCheckboxName).Checked = false);
            Assert.False(ViewSettings.AppLogShowRealtime);
            app.Ui(() => AppFixture.Find<Button>(log, Strings.LogWindowShowHideButtonName).PerformClick());
            Assert.False(app.Ui(() => log.Visible));
            app.Ui(() => Main.ToggleHistoryLog());
            Assert.True(app.Ui(() => log.Visible));
            app.Ui(() => { AppFixture.Find<CheckBox>(log, Strings.AppLogShowRealtimeCheckboxName).Checked = true; log.Close(); });
        }

        [Fact]
        public void HelpWindowLoadsItsDocumentAndFindsWithItsPanelAndSystemMenu()
        {
            app.Ui(() => Main.ShowHelp());
            SearchHelpView help = Main.helpView;
            RichTextBox text = app.Ui(() => AppFixture.Find<RichTextBox>(help, "richTextBox"));
            Panel panel = app.Ui(() => AppFixture.Find<Panel>(help, "panel"));
            TextBox find = app.Ui(() => AppFixture.Find<TextBox>(help, "textBox"));
            Assert.Contains("$filelastaccesstime", app.Ui(() => text.Text));

            app.Ui(() => help.GetType().GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(help, new object[] { Message.Create(help.Handle, 0x112, (IntPtr)2, IntPtr.Zero) }));
            Assert.True(app.Ui(() => panel.Visible));
            Assert.True(Session.CurrentSettings.ShowFindBarInSearchHelp);

            app.Ui(() => find.Text = "FILENAME");
            int first = app.Ui(() => text.SelectionStart);
            Assert.Equal("$filename", app.Ui(() => text.Text.Substring(first - 1, 9)));
            app.Ui(() => AppFixture.Find<Button>(help, "findNextButton").PerformClick());
            Assert.True(app.Ui(() => text.SelectionStart) > first);
            app.Ui(() => AppFixture.Find<Button>(help, "findPreviousButton").PerformClick());
            Assert.Equal(first, app.Ui(() => text.SelectionStart));

            app.Ui(() => Raise(help, "OnKeyDown", new KeyEventArgs(Keys.Escape)));
            Assert.False(app.Ui(() => panel.Visible));
            app.Ui(() => Raise(help, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.F)));
            Assert.True(app.Ui(() => panel.Visible));
            app.Ui(() => AppFixture.Find<CheckBox>(help, "matchCaseCheckBox").Checked = true);
            Assert.True(Session.CurrentSettings.SearchHelpMatchCase);
            app.Ui(() => Raise(help, "OnKeyDown", new KeyEventArgs(Keys.Escape)));

            app.Ui(() =>
            {
                AppFixture.When(AppFixture.IsMessageBox, box => AppFixture.Answer(box, "Yes"));
                help.GetType().GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(help, new object[] { Message.Create(help.Handle, 0x112, (IntPtr)1, IntPtr.Zero) });
            });
            Assert.True(app.Ui(() => help.IsDisposed));
            Session.CurrentSettings.SearchHelpMatchCase = false;
        }

        [Fact]
        public void OptionsApplyAndAreSavedWithTheSettings()
        {
            Func<string, ToolStripMenuItem> item = text => app.Ui(() => Main.Controls.OfType<MenuStrip>().Single().Items.Cast<ToolStripMenuItem>()
                .SelectMany(menu => menu.DropDownItems.OfType<ToolStripMenuItem>().SelectMany(sub => new[] { sub }.Concat(sub.DropDownItems.OfType<ToolStripMenuItem>())))
                .Single(i => i.Text == text));
            app.Ui(() =>
            {
                item("&Tool tips").PerformClick();
                item("9.75").PerformClick();
                item("FileAttributes").PerformClick();
            });
            try
            {
                Assert.False(app.Ui(() => Main.resultGrid.ShowCellToolTips));
                Assert.Equal(9.75f, app.Ui(() => Main.Font.Size));
                Assert.False(app.Ui(() => Main.resultGrid.Columns.Cast<DataGridViewColumn>().Single(c => c.HeaderText == Strings.AttributesColumnHeader()).Visible));
                Assert.True(app.Ui(() => item("9.75").Checked && !item("8.25").Checked));
                string loaded = FreshStart.SaveAndLoad(app);
                Assert.Contains("enableTooltips=False", loaded);
                Assert.Contains("fontSize=9.75", loaded);
                Assert.Contains("visibleResultColumns=FileSize, FileCreationTime, FileLastWriteTime, FileLastAccessTime;", loaded);
            }
            finally
            {
                app.Ui(() =>
                {
                    item("&Tool tips").PerformClick();
                    item("8.25").PerformClick();
                    item("FileAttributes").PerformClick();
                });
            }
        }
    }
}
