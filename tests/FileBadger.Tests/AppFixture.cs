using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Caching;
using FileBadger;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FileBadger.Tests
{
    /// <summary>
    /// The program as Program.Main joins it, on a UI thread of its own: Session.Initialize with
    /// a fresh data folder, then the main window. The search folders hold one test tree.
    /// </summary>
    public class AppFixture : IDisposable
    {
        internal readonly string Root = Path.Combine(Path.GetTempPath(), "filebadger-tests-" + Guid.NewGuid().ToString("N"));
        internal string Tree { get { return Path.Combine(Root, "tree"); } }
        internal MainForm Main;
        readonly Thread ui;

        public AppFixture()
        {
            Directory.CreateDirectory(Root);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "data"));
            MakeFile("report1.txt", 6);
            MakeFile("big.bin", 20000);
            MakeFile(Path.Combine("sub", "Report2.md"), 2);
            MakeFile(Path.Combine("sub", "deeper", "notes.txt"), 3);
            MakeFile(Path.Combine("sub", "deeper", "large.dat"), 15000);

            ManualResetEventSlim ready = new ManualResetEventSlim();
            ui = new Thread(() =>
            {
                Session.Initialize();
                foreach (SearchPath entry in Session.GetEntriesSnapshot()) Session.RemoveEntry(entry);
                Session.AddEntry(new SearchPath { FolderPath = Tree });
                Session.CurrentSettings.AskToClose = false;
                Main = new MainForm();
                Main.Shown += (s, e) => ready.Set();
                Application.Run(Main);
                Session.Shutdown(false);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            Assert.True(ready.Wait(30000), "the main window did not come up");
            // The splash fades on a UI thread of its own, which under Mono shares the display
            // connection; the tests begin once it is gone, as a user would.
            WaitFor(() => SplashScreen.This.IsDisposed);
            Ui(() => Main.folderGrid.ReloadItems());
        }

        internal string MakeFile(string relativePath, int length)
        {
            string path = Path.Combine(Tree, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, new byte[length]);
            return path;
        }

        internal void Ui(Action action)
        {
            Main.Invoke(action);
        }

        internal T Ui<T>(Func<T> func)
        {
            return (T)Main.Invoke(func);
        }

        /// <summary>
        /// Runs a search from the main window and waits for its end.
        /// </summary>
        internal void Search(string expression)
        {
            Ui(() => { Main.expressionBox.Text = expression; Main.searchButton.PerformClick(); });
            WaitFor(() => Ui(() => Main.scanner == null));
        }

        internal static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 400 && !condition(); i++) Thread.Sleep(25);
            Assert.True(condition(), "timed out");
        }

        /// <summary>
        /// Acts on the next open window that matches, from a timer of the UI thread, so that a
        /// modal window the test opened can be driven. A window not seen within ten seconds is
        /// given up on.
        /// </summary>
        internal static void When(Func<Form, bool> match, Action<Form> act)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            int ticks = 0;
            timer.Tick += (s, e) =>
            {
                Form form;
                try
                {
                    form = Application.OpenForms.Cast<Form>().LastOrDefault(match);
                }
                catch (InvalidOperationException)
                {
                    return; // the splash thread changed the list; look again next tick
                }
                if (form == null && ++ticks < 200) return;
                timer.Stop();
                timer.Dispose();
                if (form != null) act(form);
            };
            timer.Start();
        }

        internal static bool IsMessageBox(Form form)
        {
            return form.GetType().Name == "MessageBoxForm";
        }

        // Clicks a message box's button by its text ("OK", "Yes", "No").
        internal static void Answer(Form messageBox, string button)
        {
            messageBox.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick();
        }

        [DllImport("libX11")] static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11")] static extern IntPtr XDefaultRootWindow(IntPtr display);
        [DllImport("libX11")] static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
        [DllImport("libX11")] static extern int XChangeProperty(IntPtr display, IntPtr window, IntPtr property, IntPtr type, int format, int mode, ref IntPtr data, int count);
        [DllImport("libX11")] static extern int XCloseDisplay(IntPtr display);

        /// <summary>
        /// Makes a window the active one, or none, as a window manager would: under Mono,
        /// Form.ActiveForm follows the root window's _NET_ACTIVE_WINDOW (of type WINDOW, 33).
        /// </summary>
        internal static void SetActiveWindow(IntPtr window)
        {
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            XChangeProperty(display, XDefaultRootWindow(display), XInternAtom(display, "_NET_ACTIVE_WINDOW", false), (IntPtr)33, 32, 0, ref window, 1);
            XCloseDisplay(display);
        }

        internal static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        public void Dispose()
        {
            Ui(() => Main.Close());
            ui.Join(10000);
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<AppFixture> { }
}

namespace FileBadger.Tests
{
    /// <summary>
    /// Runs the program's own start in a fresh application domain, where Session's statics
    /// start over, against the data folder under dataHome.
    /// </summary>
    internal static class FreshStart
    {
        internal static AppDomain Run(string dataHome, CrossAppDomainDelegate start)
        {
            string saved = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
            AppDomain domain = AppDomain.CreateDomain("fresh start", null, AppDomain.CurrentDomain.SetupInformation);
            Exception failure = null;
            Thread thread = new Thread(() => { try { domain.DoCallBack(start); } catch (Exception ex) { failure = ex; } });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            bool ended = thread.Join(60000);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", saved);
            Assert.True(ended, "the fresh start did not end");
            Assert.Null(failure);
            return domain;
        }

        /// <summary>
        /// Saves the settings (with the splash off, as nothing closes it here), then loads a copy
        /// of them with a fresh Session.Initialize and gives back what that read: the settings,
        /// the view settings and the search folders, as they serialize.
        /// </summary>
        internal static string SaveAndLoad(AppFixture app)
        {
            bool splash = Session.CurrentSettings.ShowSplashScreen;
            Session.CurrentSettings.ShowSplashScreen = false;
            Session.SaveSettings();
            Session.CurrentSettings.ShowSplashScreen = splash;
            // A data folder of its own, holding a copy of the settings, so that its log is new.
            string home = Path.Combine(app.Root, Guid.NewGuid().ToString("N"));
            string programFolder = Path.Combine(home, Path.GetFileName(Session.DataFolder), Path.GetFileName(Session.GetProgramFolder()));
            Directory.CreateDirectory(programFolder);
            foreach (string file in Directory.GetFiles(Session.GetProgramFolder())) File.Copy(file, Path.Combine(programFolder, Path.GetFileName(file)));
            AppDomain domain = Run(home, Load);
            string loaded = (string)domain.GetData("loaded");
            AppDomain.Unload(domain);
            return loaded;
        }

        static void Load()
        {
            Session.Initialize();
            AppDomain.CurrentDomain.SetData("loaded", Current());
            Session.Shutdown(true);
        }

        internal static string Current()
        {
            return string.Join(Environment.NewLine, new[] { Session.CurrentSettings.Serialize(), ViewSettings.Serialize() }.Concat(Session.GetEntriesSnapshot().Select(entry => entry.Serialize())));
        }
    }
}
