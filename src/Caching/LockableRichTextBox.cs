/*
 * Appends log lines to a rich text box without pulling the reader away from the spot they were
 * reading. AppendLog follows the end when the caret is already there. Otherwise it saves the
 * selection and scroll position, appends, and then restores them. When the main window lacks
 * focus, it does this through SuspendRedraw and ResumeRedraw, which share saved fields with it and
 * talk to the native control through SendMessage.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using Localization;

namespace Caching
{
    internal class LockableRichTextBox : RichTextBox
    {
        /// <summary>
        /// Native rich edit message numbers; the EM_ codes sit at fixed offsets above WM_USER, for
        /// example EM_GETEVENTMASK is 0x400 plus 59.
        /// </summary>
        const int
            WM_USER = 0x400,
            WM_SETREDRAW = 11,
            EM_GETEVENTMASK = 0x43b,
            EM_SETEVENTMASK = 0x445,
            EM_GETSCROLLPOS = 0x4dd,
            EM_SETSCROLLPOS = 0x4de;

        Point scrollPosition;
        IntPtr eventMask;
        int selectionStart, selectionLength;
        /// <summary>
        /// Guards SuspendRedraw and ResumeRedraw so repeated calls do nothing; suspends don't nest,
        /// so one resume undoes any number of suspends.
        /// </summary>
        bool redrawEnabled = true;
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, ref Point lParam);
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam);
        internal void AppendLog(string text)
        {
            int start = SelectionStart;
            int length = Text.Length;
            if (start == length)
            {
                // The caret is at the end, so just append and follow it.
                AppendText(text + Strings.cod());
                ScrollToCaret();
                return;
            }
            bool windowHasFocus = FileBadger.MainForm.IsMainWindowActive();
            // Redraw is suspended only when the window lacks focus; either way the selection and
            // scroll are saved first and restored afterward.
            if (!windowHasFocus)
            {
                SuspendRedraw();
            }
            else
            {
                selectionLength = SelectionLength;
                SendMessage(Handle, EM_GETSCROLLPOS, 0, ref scrollPosition);
            }
            AppendText(text + Strings.cod());
            ScrollToCaret();
            if (!windowHasFocus)
            {
                ResumeRedraw();
            }
            else
            {
                Select(start, selectionLength);
                SendMessage(Handle, EM_SETSCROLLPOS, 0, ref scrollPosition);
            }
        }
        internal void SuspendRedraw()
        {
            if (redrawEnabled)
            {
                // Save the selection and scroll position...
                selectionStart = SelectionStart;
                selectionLength = SelectionLength;
                SendMessage(Handle, EM_GETSCROLLPOS, 0, ref scrollPosition);
                // With redraw off, the append and the selection changes that follow are not
                // painted until ResumeRedraw.
                SendMessage(Handle, WM_SETREDRAW, 0, IntPtr.Zero);
                eventMask = SendMessage(Handle, EM_GETEVENTMASK, 0, IntPtr.Zero);
                redrawEnabled = false;
            }
        }
        internal void ResumeRedraw()
        {
            if (!redrawEnabled)
            {
                // Restores the selection and scroll first, then the event mask, and turns redraw
                // on last, so the control paints only the restored view; Invalidate forces that
                // repaint.
                Select(selectionStart, selectionLength);
                SendMessage(Handle, EM_SETSCROLLPOS, 0, ref scrollPosition);
                SendMessage(Handle, EM_SETEVENTMASK, 0, eventMask);
                SendMessage(Handle, WM_SETREDRAW, 1, IntPtr.Zero);
                redrawEnabled = true;
                Invalidate();
            }
        }
    }
}
