/*
 * Adds custom commands to a form's system menu through user32 calls, and runs the matching action
 * when a WM_SYSCOMMAND message carries that command's ID. Commands added before the form has a
 * handle are queued and appended once HandleCreated fires. IDs count up from 1 and also index the
 * action list. Commands run only if the form passes its messages to HandleMessage.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace FileBadger
{
    public class SystemMenu
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool AppendMenu(IntPtr hMenu, int uFlags, int uIDNewItem, string lpNewItem);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool InsertMenu(IntPtr hMenu, int uPosition, int uFlags, int uIDNewItem, string lpNewItem);

        /// <summary>
        /// These values are the Win32 WM_SYSCOMMAND message, MF_STRING and MF_SEPARATOR.
        /// </summary>
        private const int MenuWMSysCommand = 0x112;
        private const int MenuString = 0x0000;
        private const int MenuSeparator = 0x0800;

        private Form m_parentForm;
        private IntPtr m_systemMenu;
        /// <summary>
        /// Pre-incremented, so the first ID is 1. ID k maps to m_actions[k - 1] because each
        /// AddCommand adds exactly one action, in order.
        /// </summary>
        private int m_nextMenuItemID;
        private List<Action> m_actions = new List<Action>();

        //This list is used to store pending menu commands until a valid handle has been assigned.
        List<PendingMenuItem> m_pendingCommands;
        private class PendingMenuItem
        {
            public int CommandId { get; set; }
            public string CommandText { get; set; }
            public Action CommandAction { get; set; }
            public bool SeparatorBefore { get; set; }
        }

        public SystemMenu(System.Windows.Forms.Form form)
        {
            this.m_parentForm = form;
            // With a handle already present, the menu handle is fetched at once; nothing is
            // pending yet.
            if (!form.IsHandleCreated)
            {
                form.HandleCreated += new EventHandler(this.OnHandleCreated);
            }
            else // Handle is already valid.
                this.AddPendingCommands();
        }

        private void OnHandleCreated(object sender, EventArgs e)
        {
            // A new delegate for the same target and method compares equal, so this removes the
            // original subscription.
            m_parentForm.HandleCreated -= new EventHandler(this.OnHandleCreated);
            AddPendingCommands();
        }

        public void AddPendingCommands()
        {
            // Passing false returns the window's menu copy so it can be changed.
            m_systemMenu = GetSystemMenu(m_parentForm.Handle, false);
            if (m_pendingCommands != null)
            {
                foreach (PendingMenuItem desc in m_pendingCommands)
                {
                    if (desc.SeparatorBefore)
                        AppendMenu(m_systemMenu, MenuSeparator, 0, Localization.Strings.bee());
                    AppendMenu(m_systemMenu, MenuString, desc.CommandId, desc.CommandText);
                }
                m_pendingCommands = null;
            }
        }

        public void AddCommand(string text, Action action, bool separatorBeforeCommand)
        {
            var id = ++m_nextMenuItemID;

            if (!m_parentForm.IsHandleCreated)
            {
                // The form's handle isn't valid yet, add the menu item when it is
                if (m_pendingCommands == null)
                    m_pendingCommands = new List<PendingMenuItem>();
                // Dispatch later uses m_actions, not the action stored in this item.
                m_pendingCommands.Add(new PendingMenuItem() { CommandId = id, CommandText = text, CommandAction = action, SeparatorBefore = separatorBeforeCommand });
            }
            else // Handle is valid, just add it
            {
                if (separatorBeforeCommand)
                    AppendMenu(m_systemMenu, MenuSeparator, 0, Localization.Strings.bee());
                AppendMenu(m_systemMenu, MenuString, id, text);
            }

            m_actions.Add(action);
        }

        public void HandleMessage(ref Message msg)
        {
            if (msg.Msg == MenuWMSysCommand)
                HandleMenuCommand(ref msg);
        }

        private void HandleMenuCommand(ref Message msg)
        {
            // Standard system commands use values from 0xF000 up, so they fall outside this range
            // and are ignored.
            if ((long)msg.WParam > 0 && (long)msg.WParam <= m_nextMenuItemID)
            {
                m_actions[(int)msg.WParam - 1].Invoke();
            }
        }
    }
}
