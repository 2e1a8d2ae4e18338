/*
 * A modal dialog that adds one folder to the session's search entries. The user types a path or
 * picks one with the folder browser, and leaving the text box tidies the typed path. On OK the
 * folder is checked for emptiness, for Formatting.IsValidPath, and against the current entries
 * ignoring case and trailing separators. Only then is the entry added, the settings saved and the
 * dialog closed with OK. Cancel closes through the form's CancelButton.
 */
using System;
using System.Windows.Forms;
using Caching;
using Localization;

namespace FileBadger
{
    public class AddSearchFolderDialog : LimitSizingForm
    {
        private System.ComponentModel.IContainer components;
        private TextBox txtSearchFolder;
        private Button btnBrowse;
        private Button btnOk;
        private Button btnCancel;
        private Label label1;
        private ToolTip tooltip;

        public AddSearchFolderDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on each load: colours first, then focus, then the tooltip setting.
        /// </summary>
        private void OnLoad(object sender, System.EventArgs e)
        {
            // Apply the program colors.
            Formatting.ApplyProgramColors(this);

            // Give focus to the search folder text box.
            txtSearchFolder.Focus();

            // Apply the program settings,
            ApplyProgramSettings();
        }

        public void ApplyProgramSettings()
        {
            // Tooltips follow the current session setting each time this is called.
            tooltip.Active = Session.CurrentSettings.EnableTooltips;
        }

        /// <summary>
        /// Shows the error over the dialog, which stays open with its text: the OK button carries
        /// no DialogResult, and OnClickOk sets OK only for a folder that passes.
        /// </summary>
        private void DisplayError(string errMsg)
        {
            MainForm.Messages.Show(this, errMsg, MessageBoxIcon.Hand, false);

            // Give focus to the search folder text box.
            txtSearchFolder.Focus();
        }

        private bool IsSearchFolderValid(string rootFolder)
        {
            // Duplicates are checked against this snapshot of the session's entries.
            System.Collections.Generic.List<SearchPath> existing = Session.GetEntriesSnapshot();
            // Trailing separators are dropped from both paths and case is ignored, so "C:\Data\"
            // matches a stored "c:\data", and "C:\Data" a stored "c:\data\".
            char[] separators = new char[] { '\\', System.IO.Path.DirectorySeparatorChar };
            string targetPath = rootFolder.TrimEnd(separators).ToLower();

            if (string.IsNullOrEmpty(rootFolder))
            {
                DisplayError(Strings.cvs());
                return false;
            }

            if (!Formatting.IsValidPath(rootFolder, 100))
            {
                DisplayError(Strings.cvt() + rootFolder + Strings.btl());
                return false;
            }

            // Find returns null when no stored folder matches.
            if (existing.Find((SearchPath search) => targetPath == search.FolderPath.TrimEnd(separators).ToLower()) != null)
            {
                DisplayError(Strings.cvu() + rootFolder + Strings.cvv());
                return false;
            }

            return true;
        }

        private void OnClickOk(object sender, System.EventArgs e)
        {
            // Trimming keeps surrounding spaces out of both the stored path and the duplicate
            // check.
            string folder = txtSearchFolder.Text.Trim();
            SearchPath searchPath = new SearchPath();

            // The entry is added, settings are saved and the dialog closes only when validation
            // passes. On failure, DisplayError has shown why and the dialog stays open.
            if (this.IsSearchFolderValid(folder))
            {
                searchPath.FolderPath = folder;
                Session.AddEntry(searchPath);
                Session.SaveSettings();
                DialogResult = DialogResult.OK;
            }
        }

        private void OnClickBrowse(object sender, System.EventArgs e)
        {
            Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog cfd = new Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog();
            string folder = txtSearchFolder.Text;

            // Browsing starts at whatever folder is currently typed in.
            cfd.InitialDirectory = folder;
            cfd.RestoreDirectory = true;
            cfd.IsFolderPicker = true;
            cfd.AllowNonFileSystemItems = false;
            cfd.AllowPropertyEditing = false;
            cfd.EnsureValidNames = true;
            cfd.EnsurePathExists = true;
            cfd.Title = Strings.cvw();

            if (cfd.ShowDialog(this.Handle) == Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult.Ok)
            {
                txtSearchFolder.Text = cfd.FileName;
                // Checks the chosen folder at once so a duplicate or invalid choice is reported
                // straight away. The result is ignored and the text stays for the user to change.
                IsSearchFolderValid(txtSearchFolder.Text);
            }
            cfd.Dispose();
        }

        private void CleanSearchFolder(object sender, System.EventArgs e)
        {
            string cleaned;
            // Runs when the text box loses focus and replaces the text only when TryCleanPath
            // succeeds; otherwise the typed text is left as it is.
            if (Formatting.TryCleanPath(txtSearchFolder.Text, out cleaned))
                txtSearchFolder.Text = cleaned;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the tooltip, so disposing it releases the tooltip too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region windows form designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.txtSearchFolder = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.tooltip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // txtSearchFolder
            // 
            this.txtSearchFolder.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
                        | AnchorStyles.Right)));
            this.txtSearchFolder.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtSearchFolder.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
            this.txtSearchFolder.Location = new System.Drawing.Point(12, 27);
            this.txtSearchFolder.Name = Localization.Strings.cvx();
            this.txtSearchFolder.Size = new System.Drawing.Size(323, 20);
            this.txtSearchFolder.TabIndex = 1;
            this.txtSearchFolder.Leave += new System.EventHandler(this.CleanSearchFolder);
            // 
            // btnBrowse
            // 
            this.btnBrowse.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnBrowse.Location = new System.Drawing.Point(341, 25);
            this.btnBrowse.Name = Localization.Strings.cvy();
            this.btnBrowse.Size = new System.Drawing.Size(46, 23);
            this.btnBrowse.TabIndex = 2;
            this.btnBrowse.Text = Localization.Strings.cvz();
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.OnClickBrowse);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnOk.Location = new System.Drawing.Point(232, 57);
            this.btnOk.Name = Localization.Strings.cpv();
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = Localization.Strings.cpw();
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.OnClickOk);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(313, 57);
            this.btnCancel.Name = Localization.Strings.cpt();
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = Localization.Strings.cpu();
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = Localization.Strings.cwa();
            this.label1.Size = new System.Drawing.Size(125, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = Localization.Strings.cwb();
            // 
            // AddSearchFolderDialog
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(399, 91);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtSearchFolder);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(2000, 130);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(300, 130);
            this.Name = Localization.Strings.cwc();
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = Localization.Strings.cwd();
            this.Load += new System.EventHandler(this.OnLoad);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }    
}
