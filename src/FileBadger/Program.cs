using System;
using System.Windows.Forms;
using Caching;

namespace FileBadger
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Session.EnableDebug();
            Session.Initialize();
            Application.Run(new MainForm());
            Session.Shutdown(false);
        }
    }
}
