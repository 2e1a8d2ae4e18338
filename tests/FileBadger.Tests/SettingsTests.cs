using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Caching;
using Xunit;

namespace FileBadger.Tests
{
    [Collection("app")]
    public class SettingsTests
    {
        readonly AppFixture app;

        public SettingsTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void SettingsAndSearchFoldersSurviveAFreshLoad()
        {
            UserSettings settings = Session.CurrentSettings;
            SearchPath odd = new SearchPath { FolderPath = Path.Combine(app.Root, "a;b=c%20d"), Included = false };
            Session.AddEntry(odd);
            settings.ShowSplashScreen = false;
            settings.FontSize = UserSettings.FontSizeLarge;
            settings.VisibleResultColumns = ResultColumns.FileSize | ResultColumns.FileAttributes;
            settings.LastNamedQuery = "x;y";
            settings.MainWindowGeometry = new WindowGeometry(new Size(800, 600), new Point(-8, 12));
            ViewSettings.AppLogShowRealtime = false;
            try
            {
                Assert.Equal(FreshStart.Current(), FreshStart.SaveAndLoad(app));
            }
            finally
            {
                Session.RemoveEntry(odd);
                settings.ShowSplashScreen = true;
                settings.FontSize = UserSettings.FontSizeSmall;
                settings.VisibleResultColumns = ResultColumns.All;
                ViewSettings.AppLogShowRealtime = true;
            }
        }

        [Fact]
        public void ADamagedCopyIsSkippedAndTheOlderGoodOneLoads()
        {
            string path = Path.Combine(app.Root, "history", "items.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            HistoryFile file = new HistoryFile(path, 10);
            file.SaveEntries("first" + Environment.NewLine + "second");
            file.SaveEntries("third");
            string newest = Path.Combine(Path.GetDirectoryName(path), "items_2.txt");
            File.WriteAllText(newest, File.ReadAllText(newest).Replace("third", "thirt"));

            Assert.Equal(new[] { "first", "second" }, new HistoryFile(path, 10).LoadEntries());
            Assert.False(File.Exists(newest));
        }

        [Fact]
        public void SplashTimingsAreStoredAndReadBack()
        {
            SettingsStore.SetTimingSamples("0.25 0.75 ");
            SettingsStore.SetTimingRate("0.05");
            Assert.Equal("0.25 0.75 ", SettingsStore.GetTimingSamples());
            Assert.Equal("0.05", SettingsStore.GetTimingRate());
        }
    }

    /// <summary>
    /// Program.Main's joins, twice, in fresh domains over a new data folder: the first start
    /// shows the splash, which learns its timings; the window is moved and closed with the
    /// question answered; the second start uses the timings and brings the window back there.
    /// </summary>
    public class StartAndCloseTests
    {
        static readonly Rectangle Moved = new Rectangle(140, 90, 900, 650);

        static void Start()
        {
            AppDomain domain = AppDomain.CurrentDomain;
            Session.EnableDebug();
            Session.Initialize();
            domain.SetData("splash", SplashScreen.GetSplashScreen() != null);
            domain.SetData("timings", SettingsStore.GetTimingSamples());
            MainForm main = new MainForm();
            domain.SetData("bounds", main.Bounds);
            // Closes once the splash has faded and saved its timings, so no UI thread outlives the domain.
            main.Shown += (s, e) => AppFixture.When(form => form == main && SplashScreen.This.IsDisposed, form =>
            {
                AppFixture.When(AppFixture.IsMessageBox, box => { domain.SetData("asked", true); AppFixture.Answer(box, "Yes"); });
                main.Bounds = Moved;
                main.Close();
            });
            Application.Run(main);
            Session.Shutdown(false);
        }

        [Fact]
        public void SplashLearnsItsTimingsAndTheWindowComesBackWhereItWasLeft()
        {
            string dataHome = Path.Combine(Path.GetTempPath(), "filebadger-start-" + Guid.NewGuid().ToString("N"));
            try
            {
                AppDomain first = FreshStart.Run(dataHome, Start);
                Assert.Equal(true, first.GetData("splash"));
                Assert.Equal("", first.GetData("timings"));
                Assert.Equal(new Rectangle(100, 100, 788, 770), first.GetData("bounds"));
                Assert.Equal(true, first.GetData("asked"));
                AppDomain.Unload(first);

                AppDomain second = FreshStart.Run(dataHome, Start);
                Assert.Equal(true, second.GetData("splash"));
                Assert.NotEqual("", second.GetData("timings"));
                Assert.Equal(Moved, second.GetData("bounds"));
                AppDomain.Unload(second);
            }
            finally
            {
                Directory.Delete(dataHome, true);
            }
        }
    }
}
