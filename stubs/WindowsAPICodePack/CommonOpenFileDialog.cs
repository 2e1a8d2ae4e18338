// Stand-in for the Windows API Code Pack's folder picker, which no package serves here: the
// members the program calls, handing on to WinForms' FolderBrowserDialog.
using System;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult { None, Ok, Cancel }

    public class CommonOpenFileDialog : IDisposable
    {
        public string InitialDirectory { get; set; }
        public bool RestoreDirectory { get; set; }
        public bool IsFolderPicker { get; set; }
        public bool AllowNonFileSystemItems { get; set; }
        public bool AllowPropertyEditing { get; set; }
        public bool EnsureValidNames { get; set; }
        public bool EnsurePathExists { get; set; }
        public string Title { get; set; }
        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog(IntPtr ownerWindowHandle)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog { Description = Title, SelectedPath = InitialDirectory ?? string.Empty })
            {
                if (dialog.ShowDialog(Control.FromHandle(ownerWindowHandle)) != DialogResult.OK)
                {
                    return CommonFileDialogResult.Cancel;
                }
                FileName = dialog.SelectedPath;
                return CommonFileDialogResult.Ok;
            }
        }

        // The picker it hands on to is disposed when ShowDialog ends, so nothing is left to free.
        public void Dispose()
        {
        }
    }
}
