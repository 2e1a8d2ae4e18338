using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Caching;
using FileBadger.Evaluation;
using Localization;

namespace FileBadger
{
    /// <summary>
    /// Help window with an incremental find panel; its visibility and case setting are kept in the
    /// session settings.
    /// </summary>
    public class SearchHelpView : View
    {
        #region Components
        private System.ComponentModel.IContainer components;
        private RichTextBox richTextBox;
        private Panel panel;
        private TextBox textBox;
        private Label label;
        private Button button;
        private ToolTip toolTip1;
        private Button findPreviousButton;
        private Button findNextButton;
        private CheckBox matchCaseCheckBox;
        #endregion

        #region Members

        private SystemMenu systemMenu;
        private bool initialized = false;
        #endregion

        #region Constructor

        public SearchHelpView()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        internal ConfigSection GetConfig
        {
            get { return Config as ConfigSection; }
        }
        #endregion

        #region Methods

        #region Form event handlers

        private void HelpView_Load(object sender, EventArgs e)
        {
            this.Text = Strings.Get("TitleHelpForm");
            RenewZoomFactor();
            InitializeSystemMenu();
            richTextBox.Font = new Font(richTextBox.Font, FontStyle.Regular);
            Formatting.LoadRichTextDocument(richTextBox, Strings.Get("URIEmbeddedHelpRTF"));
            // Divides the stored size by the original size, 8.25, to get a zoom factor; for
            // example, a stored 16.5 gives a factor of 2.
            richTextBox.ZoomFactor = Session.CurrentSettings.FontSize / UserSettings.FontSizeSmall;
            if (Session.CurrentSettings.ShowFindBarInSearchHelp)
            {
                ToggleFindPanel(true);
            }
            matchCaseCheckBox.Checked = Session.CurrentSettings.SearchHelpMatchCase;
        }

        internal override void ApplyTooltipSettings()
        {
            toolTip1.Active = Session.CurrentSettings.EnableTooltips;
        }

        private void HelpView_FontChanged(object sender, EventArgs e)
        {
            richTextBox.ZoomFactor = Session.CurrentSettings.FontSize / UserSettings.FontSizeSmall;
        }

        private void InitializeSystemMenu()
        {
            // Insert commands in the standard window's system menu
            systemMenu = new SystemMenu(this);
            systemMenu.AddCommand(Strings.Get("MenuCloseHelp"),
                                  MainForm.Instance.CloseHelpFormWithConfirmation, true);
            systemMenu.AddCommand(Strings.Get("MenuFindInHelp"),
                                  ShowFindPanel, false);
            systemMenu.AddPendingCommands();
        }

        private void ShowFindPanel()
        {
            ToggleFindPanel();
        }

        /// <summary>
        /// Clears the search text and persists visibility so the panel reopens in the same state
        /// next time. Called from the menu and Ctrl+F with show=true, so it only ever shows there.
        /// </summary>
        private void ToggleFindPanel(bool show = true)
        {
            textBox.Text = string.Empty;
            panel.Visible = show;
            textBox.Focus();
            Session.CurrentSettings.ShowFindBarInSearchHelp = show;
        }

        private void HelpView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Escape)
            {
                ToggleFindPanel(false);
                e.SuppressKeyPress = true;
                return;
            }
            if (e.KeyData == (Keys.Control | Keys.F))
            {
                ToggleFindPanel();
                e.SuppressKeyPress = true;
                return;
            }
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            // Runs after base processing so the custom system-menu commands can react to their
            // messages.
            systemMenu?.HandleMessage(ref m);
        }

        private void HelpView_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            try
            {
                Process.Start(Strings.LogViewerProgram, Strings.LogFileArgumentsPrefix + e.LinkText + Strings.LogFileArgumentsSuffix);
            }
            catch (System.Exception)
            {
                Session.LogMessage(Strings.Get("ErrCannotLaunchURL") + e.LinkText + Strings.Get("Quote"), false);
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            ToggleFindPanel(false);
        }

        private void textBox_TextChanged(object sender, EventArgs e)
        {
            var searchText = textBox.Text;
            if (!string.IsNullOrEmpty(searchText))
            {
                // Each keystroke searches again from the start of the document; the
                // case-insensitive path lower-cases both strings.
                var index = matchCaseCheckBox.Checked ?
                    richTextBox.Text.IndexOf(searchText) :
                    richTextBox.Text.ToLower().IndexOf(searchText.ToLower());
                if (index > -1)
                {
                    richTextBox.SelectionStart = index;
                    richTextBox.SelectionLength = searchText.Length;
                }
                else
                {
                    Session.PlayWarningSound(false);
                }
            }
            else
            {
                richTextBox.SelectionStart = 0;
                richTextBox.SelectionLength = 0;
            }
        }

        private void findNextButton_Click(object sender, EventArgs e)
        {
            var searchText = textBox.Text;
            if (!string.IsNullOrEmpty(searchText))
            {
                var newStart = 0;
                // Continues right after the current selection, so repeated presses step through
                // the matches; there is no wrap-around at the end.
                if (richTextBox.SelectionStart > -1)
                {
                    newStart = richTextBox.SelectionStart + richTextBox.SelectionLength;
                }
                // Substring here means the found index is relative to newStart and must be shifted
                // back.
                var text = richTextBox.Text.Substring(newStart);
                var index = matchCaseCheckBox.Checked ?
                    text.IndexOf(searchText) :
                    text.ToLower().IndexOf(searchText.ToLower());
                if (index > -1)
                {
                    richTextBox.SelectionStart = newStart + index;
                    richTextBox.SelectionLength = searchText.Length;
                }
                else
                {
                    Session.PlayWarningSound(false);
                }
            }
            else
            {
                Session.PlayWarningSound(false);
            }
        }

        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                (e.Shift ? findPreviousButton : findNextButton).PerformClick();
                e.SuppressKeyPress = true;
            }
        }

        private void findPreviousButton_Click(object sender, EventArgs e)
        {
            var searchText = textBox.Text;
            if (!string.IsNullOrEmpty(searchText))
            {
                var newStart = 0;
                if (richTextBox.SelectionStart > -1)
                {
                    newStart = richTextBox.SelectionStart;
                }
                // Searches only the text before the selection start, so the current match itself
                // is excluded.
                var text = richTextBox.Text.Substring(0, newStart);
                var index = matchCaseCheckBox.Checked ?
                    text.LastIndexOf(searchText) :
                    text.ToLower().LastIndexOf(searchText.ToLower());
                if (index > -1)
                {
                    richTextBox.SelectionStart = index;
                    richTextBox.SelectionLength = searchText.Length;
                }
                else
                {
                    Session.PlayWarningSound(false);
                }
            }
            else
            {
                Session.PlayWarningSound(false);
            }
        }

        private void matchCaseCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            Session.CurrentSettings.SearchHelpMatchCase = matchCaseCheckBox.Checked;
        }
        /// <summary>
        /// Shows the rich text tooltip at most once, and never while the find panel is open.
        /// </summary>
        private void HelpView_Popup(object sender, PopupEventArgs e)
        {
            if (e.AssociatedControl == richTextBox)
            {
                if (panel.Visible || this.initialized)
                {
                    e.Cancel = true;
                    return;
                }
                else
                {
                    this.initialized = true;
                }
            }
        }
        #endregion

        #endregion

        #region Windows Form Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Initializer

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.richTextBox = new System.Windows.Forms.RichTextBox();
            this.panel = new System.Windows.Forms.Panel();
            this.matchCaseCheckBox = new System.Windows.Forms.CheckBox();
            this.findPreviousButton = new System.Windows.Forms.Button();
            this.findNextButton = new System.Windows.Forms.Button();
            this.button = new System.Windows.Forms.Button();
            this.textBox = new System.Windows.Forms.TextBox();
            this.label = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // richTextBox
            // 
            this.richTextBox.BackColor = System.Drawing.SystemColors.Info;
            this.richTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBox.HideSelection = false;
            this.richTextBox.Location = new System.Drawing.Point(0, 0);
            this.richTextBox.Name = "richTextBox";
            this.richTextBox.ReadOnly = true;
            this.richTextBox.ShowSelectionMargin = true;
            this.richTextBox.Size = new System.Drawing.Size(590, 422);
            this.richTextBox.TabIndex = 0;
            this.richTextBox.Text = "";
            this.toolTip1.SetToolTip(this.richTextBox, "Embedded rich text view. You may select text here to copy to clipboard.");
            this.richTextBox.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.HelpView_LinkClicked);
            // 
            // panel
            // 
            this.panel.Controls.Add(this.matchCaseCheckBox);
            this.panel.Controls.Add(this.findPreviousButton);
            this.panel.Controls.Add(this.findNextButton);
            this.panel.Controls.Add(this.button);
            this.panel.Controls.Add(this.textBox);
            this.panel.Controls.Add(this.label);
            this.panel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel.Location = new System.Drawing.Point(0, 422);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(590, 28);
            this.panel.TabIndex = 1;
            this.panel.Visible = false;
            // 
            // matchCaseCheckBox
            // 
            this.matchCaseCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.matchCaseCheckBox.AutoSize = true;
            this.matchCaseCheckBox.Location = new System.Drawing.Point(449, 6);
            this.matchCaseCheckBox.Name = "matchCaseCheckBox";
            this.matchCaseCheckBox.Size = new System.Drawing.Size(82, 17);
            this.matchCaseCheckBox.TabIndex = 4;
            this.matchCaseCheckBox.Text = "Match case";
            this.toolTip1.SetToolTip(this.matchCaseCheckBox, "Enable or disable case-sensitive searching");
            this.matchCaseCheckBox.UseVisualStyleBackColor = true;
            this.matchCaseCheckBox.CheckedChanged += new System.EventHandler(this.matchCaseCheckBox_CheckedChanged);
            // 
            // findPreviousButton
            // 
            this.findPreviousButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.findPreviousButton.AutoSize = true;
            this.findPreviousButton.Location = new System.Drawing.Point(404, 3);
            this.findPreviousButton.Name = "findPreviousButton";
            this.findPreviousButton.Size = new System.Drawing.Size(39, 23);
            this.findPreviousButton.TabIndex = 3;
            this.findPreviousButton.Text = "< &P";
            this.toolTip1.SetToolTip(this.findPreviousButton, "Find previous (Shift+Enter)");
            this.findPreviousButton.UseVisualStyleBackColor = true;
            this.findPreviousButton.Click += new System.EventHandler(this.findPreviousButton_Click);
            // 
            // findNextButton
            // 
            this.findNextButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.findNextButton.AutoSize = true;
            this.findNextButton.Location = new System.Drawing.Point(359, 3);
            this.findNextButton.Name = "findNextButton";
            this.findNextButton.Size = new System.Drawing.Size(39, 23);
            this.findNextButton.TabIndex = 2;
            this.findNextButton.Text = "&F >";
            this.toolTip1.SetToolTip(this.findNextButton, "Find next (Enter)");
            this.findNextButton.UseVisualStyleBackColor = true;
            this.findNextButton.Click += new System.EventHandler(this.findNextButton_Click);
            // 
            // button
            // 
            this.button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button.AutoSize = true;
            this.button.Location = new System.Drawing.Point(537, 3);
            this.button.Name = "button1";
            this.button.Size = new System.Drawing.Size(50, 23);
            this.button.TabIndex = 5;
            this.button.Text = "&Close";
            this.toolTip1.SetToolTip(this.button, "Close find panel (Esc)");
            this.button.UseVisualStyleBackColor = true;
            this.button.Click += new System.EventHandler(this.button1_Click);
            // 
            // textBox
            // 
            this.textBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox.Location = new System.Drawing.Point(36, 4);
            this.textBox.Name = "textBox";
            this.textBox.Size = new System.Drawing.Size(316, 20);
            this.textBox.TabIndex = 1;
            this.toolTip1.SetToolTip(this.textBox, "Type to search help topic (Windows-standard AND bulit-in regex are not supported)" +
        "");
            this.textBox.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            this.textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            // 
            // label
            // 
            this.label.AutoSize = true;
            this.label.Location = new System.Drawing.Point(3, 8);
            this.label.Name = "label";
            this.label.Size = new System.Drawing.Size(27, 13);
            this.label.TabIndex = 0;
            this.label.Text = "Find";
            // 
            // toolTip1
            // 
            this.toolTip1.Popup += new System.Windows.Forms.PopupEventHandler(this.HelpView_Popup);
            // 
            // HelpView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(590, 450);
            this.Controls.Add(this.richTextBox);
            this.Controls.Add(this.panel);
            this.MinimumSize = new System.Drawing.Size(200, 300);
            this.Name = "SearchHelpView";
            this.Text = "Help";
            this.Load += new System.EventHandler(this.HelpView_Load);
            this.FontChanged += new System.EventHandler(this.HelpView_FontChanged);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HelpView_KeyDown);
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
