/*
 * A dialog of fixed height that shows an item's current name and takes a new one. The caller sets
 * the current name, which also pre-fills the edit box, shows the dialog, and on OK reads the
 * trimmed new name. OK or Enter sets DialogResult.OK; Cancel or Escape sets Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Caching;
using Localization;

namespace FileBadger
{
    // A dialog to ask the user for a new file or directory name.
    public class RenameDialog : LimitSizingForm
    {
        private System.ComponentModel.IContainer components;
        private Button okButton;
        private Button cancelButton;
        private Label currentNameCaption;
        private Label newNameCaption;
        private TextBox newNameTextBox;
        private Label currentNameLabel;

        public RenameDialog()
        {
            InitializeComponent();
            Formatting.ApplyProgramColors(this);
        }

        // The name the item currently has.
        internal string
            GetCurrentName()
        { return currentNameLabel.Text; }
        /// <summary>
        /// Fills both the label and the text box, so pressing OK without edits returns the same
        /// name, trimmed: " a.txt " comes back as "a.txt".
        /// </summary>
        internal void
            SetCurrentName(string name)
        { newNameTextBox.Text = currentNameLabel.Text = name; }

        // Whatever the user entered as the new filename.
        internal string
            GetNewName()
        { return newNameTextBox.Text.Trim(); }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // Close up shop.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Runs on every activation, so focus returns to the edit box whenever the dialog comes
        /// back to the front.
        /// </summary>
        private void RenameDialog_Activated(object sender, EventArgs e)
        {
            // Give the new-name text box focus.
            newNameTextBox.Focus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            okButton = new Button();
            cancelButton = new Button();
            currentNameCaption = new Label();
            newNameCaption = new Label();
            newNameTextBox = new TextBox();
            currentNameLabel = new Label();
            this.SuspendLayout();
            // okButton
            okButton.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            okButton.Location = new Point(104, 68);
            okButton.Name = Strings.cpv();
            okButton.Size = new Size(75, 23);
            okButton.TabIndex = 0;
            okButton.Text = Strings.cpw();
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += new EventHandler(OkButton_Click);
            // cancelButton
            cancelButton.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            cancelButton.CausesValidation = false;
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(196, 68);
            cancelButton.Name = Strings.cpt();
            cancelButton.Size = new Size(75, 23);
            cancelButton.TabIndex = 1;
            cancelButton.Text = Strings.cpu();
            cancelButton.UseVisualStyleBackColor = true;
            // currentNameCaption
            currentNameCaption.AutoSize = true;
            currentNameCaption.Location = new Point(14, 15);
            currentNameCaption.Name = Strings.cyr();
            currentNameCaption.Size = new Size(76, 13);
            currentNameCaption.TabIndex = 2;
            currentNameCaption.Text = Strings.cys();
            // newNameCaption
            newNameCaption.AutoSize = true;
            newNameCaption.Location = new Point(27, 42);
            newNameCaption.Name = Strings.cyt();
            newNameCaption.Size = new Size(63, 13);
            newNameCaption.TabIndex = 3;
            newNameCaption.Text = Strings.cyu();
            // newNameTextBox
            newNameTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            newNameTextBox.Location = new Point(97, 39);
            newNameTextBox.Name = Strings.cyv();
            newNameTextBox.Size = new Size(174, 20);
            newNameTextBox.TabIndex = 5;
            // currentNameLabel
            currentNameLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            currentNameLabel.Location = new Point(97, 11);
            currentNameLabel.Name = Strings.cyw();
            currentNameLabel.Size = new Size(174, 21);
            currentNameLabel.TabIndex = 7;
            currentNameLabel.TextAlign = ContentAlignment.MiddleLeft;
            // RenameDialog
            AcceptButton = okButton;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            CancelButton = cancelButton;
            ClientSize = new Size(284, 101);
            this.Controls.Add(currentNameLabel);
            this.Controls.Add(newNameTextBox);
            this.Controls.Add(newNameCaption);
            this.Controls.Add(currentNameCaption);
            this.Controls.Add(cancelButton);
            this.Controls.Add(okButton);
            MaximizeBox = false;
            this.MaximumSize = new Size(600, 140);
            MinimizeBox = false;
            this.MinimumSize = new Size(300, 140);
            this.Name = Strings.cyx();
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            this.Text = Strings.cyy();
            Activated += new EventHandler(RenameDialog_Activated);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
