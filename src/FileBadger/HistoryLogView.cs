/*
 * Shows the application's session log in a window and keeps it current. On load, the view writes
 * the lines Session already holds into a rich text box and then subscribes for new messages.
 * Messages raised on other threads are marshalled onto the UI thread through a small relay object
 * before they are appended. Closing the form removes the subscription. Buttons start an external
 * log viewer on the view folder and hide the window through the main form, and a checkbox writes a
 * real-time display setting back to ViewSettings.
 */
using System;
using System.Windows.Forms;
using Caching;
using FileBadger.Evaluation;
using Localization;

namespace FileBadger
{
    public class HistoryLogView : View
    {
        /// <summary>
        /// Owns the tooltip and any other components, so Dispose can release them.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label AppLogFileNameLabel;
        private System.Windows.Forms.Label InternalTextLabel;
        private System.Windows.Forms.Button AppLogFileOpenButton;
        private LockableRichTextBox DiagLoggingRichTextBox;
        private System.Windows.Forms.Button logWindowShowHideButton;
        private System.Windows.Forms.ToolTip loggingWindowTooltip;
        private CheckBox AppLogShowRealtimeCheckbox;

        public HistoryLogView()
        {
            // Builds and lays out the controls; text that needs the running session is set later,
            // in Load.
            this._initialize();
        }

        internal HistoryLogPresenter Presenter
        {
            // Null when Model is not a HistoryLogPresenter, because of the as cast.
            get { return this.Model as HistoryLogPresenter; }
        }

        private void LogView_Load(object sender, EventArgs eventArgs)
        {
            this.Text = Strings.AppLogTitle;
            this._setControlStrings();
            // The box beside the file label shows when the session started.
            this.InternalTextLabel.Text = DateFormatting.ToDisplayString(Session.StartTime);
            // If this changes Checked, the CheckedChanged handler wired in _initialize runs and
            // writes the same value back to ViewSettings.
            this.AppLogShowRealtimeCheckbox.Checked = ViewSettings.AppLogShowRealtime;
            // add all the entries by locking the queue
            this.DiagLoggingRichTextBox.SuspendRedraw();
            // Replay and subscription happen under one lock on Session.LogWriter. Code that adds
            // to logLines while holding that lock therefore cannot place a line between the replay
            // and the subscription.
            lock (Session.LogWriter)
            {
                foreach (string message in Session.logLines)
                {
                    this.DiagLoggingRichTextBox.AppendLog(message);
                }
                Session.AddStatusChangedHandler(new System.EventHandler<LogMessageEventArgs>(this._newLogMessageHandler));
            }
            this.DiagLoggingRichTextBox.ResumeRedraw();
            // push focus to the textbox
            this.DiagLoggingRichTextBox.Focus();
            // Moving the caret to the end and scrolling to it shows the newest entries.
            this.DiagLoggingRichTextBox.SelectionStart = this.DiagLoggingRichTextBox.Text.Length;
            this.DiagLoggingRichTextBox.ScrollToCaret();
        }

        /// <summary>
        /// Sets the strings known only once the session runs: the log file's path.
        /// </summary>
        private void _setControlStrings()
        {
            this.loggingWindowTooltip.SetToolTip(this.AppLogFileNameLabel, Session.LogFilePath);
        }

        private void _loggingWindowClosed(object sender, FormClosedEventArgs eventArgs)
        {
            // A new delegate over the same instance and method compares equal to the one added in
            // Load, so this removes that subscription and Session stops calling a closed form.
            Session.RemoveStatusChangedHandler(new System.EventHandler<LogMessageEventArgs>(this._newLogMessageHandler));
        }

        /// <summary>
        /// Update the view with any changes from the Model
        /// </summary>
        internal override void RefreshActiveState()
        {
            // Tooltips follow the current settings each time the view refreshes.
            this.loggingWindowTooltip.Active = Session.CurrentSettings.EnableTooltips;
        }

        private void _newLogMessageHandler(object sender, LogMessageEventArgs changeMessageListData)
        {
            // The relay carries the form and the message, because MethodInvoker takes no
            // arguments.
            HistoryLogView.MessageRelay relay = new HistoryLogView.MessageRelay();
            relay.Owner = this;
            relay.Message = changeMessageListData;
            // Log messages may arrive on any thread. Off the UI thread, the append is queued with
            // BeginInvoke, which returns at once without waiting for the UI.
            if(this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(relay.InvokeAppendLogLine));
                return;
            }
            // This path already runs on the UI thread, so it can touch the control directly.
            this._addLogEntry(relay.Message.GetMessage());
        }

        private void _addLogEntry(string newLogMessage)
        {
            this.DiagLoggingRichTextBox.AppendLog(newLogMessage);
        }

        /// <summary>
        /// Starts Strings.LogViewerProgram with the view folder wrapped in the configured argument
        /// prefix and suffix; the call does not wait for that program.
        /// </summary>
        private void _openLogFileHandler(object sender, EventArgs eventArgs)
        {
            // open the log
            System.Diagnostics.Process.Start(Strings.LogViewerProgram, Strings.LogFileArgumentsPrefix + Session.GetViewFolder() + Strings.LogFileArgumentsSuffix);
        }

        private void _hideButtonClicked(object sender, EventArgs eventArgs)
        {
            // The main form controls this window's visibility and toggles it.
            MainForm.Instance.ToggleHistoryLog();
        }

        private void _appLogShowRealtimeCheckboxCheckedChanged(object sender, EventArgs eventArgs)
        {
            // The setting is written on every change; this view reads it again only in Load.
            ViewSettings.AppLogShowRealtime = this.AppLogShowRealtimeCheckbox.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing components releases the tooltip. Calls with disposing false skip that
            // managed cleanup but still reach base.Dispose.
            if(disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void _initialize()
        {
            this.components = new System.ComponentModel.Container();
            this.InternalTextLabel = new System.Windows.Forms.Label();
            this.AppLogFileNameLabel = new System.Windows.Forms.Label();
            this.AppLogFileOpenButton = new System.Windows.Forms.Button();
            this.logWindowShowHideButton = new System.Windows.Forms.Button();
            // The tooltip is created on components, so Dispose releases it together with the form.
            this.loggingWindowTooltip = new System.Windows.Forms.ToolTip(this.components);
            this.AppLogShowRealtimeCheckbox = new System.Windows.Forms.CheckBox();
            this.DiagLoggingRichTextBox = new LockableRichTextBox();
            // Layout is suspended while properties are set and resumed at the end, so the form
            // lays out once.
            this.SuspendLayout();
            // 
            // InternalTextLabel
            // 
            this.InternalTextLabel.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.InternalTextLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.InternalTextLabel.Location = new System.Drawing.Point(113, 8);
            this.InternalTextLabel.Name = Strings.InternalTextLabelName;
            this.InternalTextLabel.Size = new System.Drawing.Size(121, 23);
            this.InternalTextLabel.TabIndex = 1;
            this.InternalTextLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // AppLogFileNameLabel
            // 
            this.AppLogFileNameLabel.AutoSize = true;
            this.AppLogFileNameLabel.Location = new System.Drawing.Point(12, 13);
            this.AppLogFileNameLabel.Name = Strings.AppLogFileNameLabelName;
            this.AppLogFileNameLabel.Size = new System.Drawing.Size(95, 13);
            this.AppLogFileNameLabel.TabIndex = 0;
            // This label's tooltip, the log file path, is set in _setControlStrings once the
            // session is known.
            this.AppLogFileNameLabel.Text = Strings.ApplicationLogFileLabel;
            // 
            // AppLogFileOpenButton
            // 
            this.AppLogFileOpenButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            // Anchored top-right, like the hide button, so both stay at the right edge when the
            // form widens.
            this.AppLogFileOpenButton.AutoSize = true;
            this.AppLogFileOpenButton.Location = new System.Drawing.Point(375, 8);
            this.AppLogFileOpenButton.Name = Strings.AppLogFileOpenButtonName;
            this.AppLogFileOpenButton.Size = new System.Drawing.Size(78, 23);
            this.AppLogFileOpenButton.TabIndex = 3;
            this.AppLogFileOpenButton.Text = Strings.ApplicationLogFileButtonOpenText;
            this.loggingWindowTooltip.SetToolTip(this.AppLogFileOpenButton, Strings.ApplicationLogFileButtonOpenTooltipText);
            this.AppLogFileOpenButton.UseVisualStyleBackColor = true;
            this.AppLogFileOpenButton.Click += new System.EventHandler(this._openLogFileHandler);
            // 
            // logWindowShowHideButton
            // 
            this.logWindowShowHideButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.logWindowShowHideButton.AutoSize = true;
            this.logWindowShowHideButton.Location = new System.Drawing.Point(459, 8);
            this.logWindowShowHideButton.Name = Strings.LogWindowShowHideButtonName;
            this.logWindowShowHideButton.Size = new System.Drawing.Size(82, 23);
            this.logWindowShowHideButton.TabIndex = 4;
            this.logWindowShowHideButton.Text = Strings.ApplicationLogFileButtonShowHideText;
            this.loggingWindowTooltip.SetToolTip(this.logWindowShowHideButton, Strings.ApplicationLogFileButtonShowHideTooltipText);
            this.logWindowShowHideButton.UseVisualStyleBackColor = true;
            this.logWindowShowHideButton.Click += new System.EventHandler(this._hideButtonClicked);
            // 
            // AppLogShowRealtimeCheckbox
            // 
            this.AppLogShowRealtimeCheckbox.AutoSize = true;
            this.AppLogShowRealtimeCheckbox.Location = new System.Drawing.Point(246, 12);
            this.AppLogShowRealtimeCheckbox.Name = Strings.AppLogShowRealtimeCheckboxName;
            this.AppLogShowRealtimeCheckbox.Size = new System.Drawing.Size(126, 17);
            // Tab order runs: file label, start time, checkbox, open button, hide button, log box.
            this.AppLogShowRealtimeCheckbox.TabIndex = 2;
            this.AppLogShowRealtimeCheckbox.Text = Strings.ApplicationLogFileCheckboxShowUpdatesInRealtimeText;
            this.AppLogShowRealtimeCheckbox.UseVisualStyleBackColor = true;
            this.AppLogShowRealtimeCheckbox.CheckedChanged += new System.EventHandler(this._appLogShowRealtimeCheckboxCheckedChanged);
            // 
            // DiagLoggingRichTextBox
            // 
            this.DiagLoggingRichTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            // Anchored on all four sides, so the log box grows with the window. URL detection is
            // off and the box is read-only, so log text is never turned into links or edited.
            this.DiagLoggingRichTextBox.DetectUrls = false;
            this.DiagLoggingRichTextBox.Location = new System.Drawing.Point(7, 39);
            this.DiagLoggingRichTextBox.Name = Strings.DiagLoggingRichTextBoxName;
            this.DiagLoggingRichTextBox.ReadOnly = true;
            this.DiagLoggingRichTextBox.Size = new System.Drawing.Size(534, 251);
            this.DiagLoggingRichTextBox.TabIndex = 5;
            this.DiagLoggingRichTextBox.Text = Strings.Empty;
            // 
            // HistoryLogView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(549, 297);
            this.Controls.Add(this.AppLogShowRealtimeCheckbox);
            this.Controls.Add(this.logWindowShowHideButton);
            this.Controls.Add(this.DiagLoggingRichTextBox);
            this.Controls.Add(this.InternalTextLabel);
            this.Controls.Add(this.AppLogFileNameLabel);
            this.Controls.Add(this.AppLogFileOpenButton);
            this.MinimumSize = new System.Drawing.Size(565, 150);
            this.Name = Strings.HistoryLogViewName;
            // This title is only a default; Load replaces it with the log title.
            this.Text = Strings.DefaultFormTitle;
            // Close and Load handlers are wired here, so the subscription made in Load is matched
            // by the removal on close.
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this._loggingWindowClosed);
            this.Load += new System.EventHandler(this.LogView_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Exists for one queued call and pairs a message with the form that must show it.
        /// </summary>
        private sealed class MessageRelay
        {
            public HistoryLogView Owner;
            public LogMessageEventArgs Message;

            internal void InvokeAppendLogLine()
            {
                // Runs on the UI thread through BeginInvoke, so it may append to the control.
                this.Owner._addLogEntry(this.Message.GetMessage());
            }
        }
    }
}
