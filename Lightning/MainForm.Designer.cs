using System.Windows.Forms;

using Lightning.Properties;

namespace Lightning
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ToolTip m_toolTip;
        private System.Windows.Forms.FolderBrowserDialog m_openFolderDialog;
        private System.Windows.Forms.ContextMenuStrip m_eventLogContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem m_eventLogClearToolStripMenuItem;
        private System.Windows.Forms.SaveFileDialog m_saveFileDialog;
        private System.Windows.Forms.Timer m_argumentListTimer;
        private System.Windows.Forms.TabControl       m_mainTabControl;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_helpPlacingTheRadioInFlashModeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_helpAboutToolStripMenuItem;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel m_appToolStripStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel m_radioStatusToolStripStatusLabel;
        private System.Windows.Forms.TabPage          tabPage1;
        private System.Windows.Forms.ListBox          m_eventLogListBox;
        private System.Windows.Forms.Button           m_startButton;
        private Button m_stopButton;
        private Label label4;
        private Label m_statusLabel;
        private Label m_labelCurrPath;
        private ProgressBar m_downloadProgressBar;
        private Label m_currentDownloadLabel;
        private Button m_file1BrowseButton; 
        private TextBox m_file1TextBox;
        private OpenFileDialog m_openFileDialog;
        private Label targetTextLabel;
        private Label m_targetTextBox;
        private TabPage m_mainFipscommTabPage;
        private ListBox m_subFiles;
        private Label m_successTextBox;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.m_openFolderDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.m_toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.m_eventLogContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_eventLogClearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.m_argumentListTimer = new System.Windows.Forms.Timer(this.components);
            this.m_mainTabControl = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.m_subFiles = new System.Windows.Forms.ListBox();
            this.m_targetTextBox = new System.Windows.Forms.Label();
            this.targetTextLabel = new System.Windows.Forms.Label();
            this.m_successTextBox = new System.Windows.Forms.Label();
            this.m_eventLogListBox = new System.Windows.Forms.ListBox();
            this.m_startButton = new System.Windows.Forms.Button();
            this.m_stopButton = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.m_statusLabel = new System.Windows.Forms.Label();
            this.m_labelCurrPath = new System.Windows.Forms.Label();
            this.m_downloadProgressBar = new System.Windows.Forms.ProgressBar();
            this.m_currentDownloadLabel = new System.Windows.Forms.Label();
            this.m_file1BrowseButton = new System.Windows.Forms.Button();
            this.m_file1TextBox = new System.Windows.Forms.TextBox();
            this.m_mainFipscommTabPage = new System.Windows.Forms.TabPage();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_helpPlacingTheRadioInFlashModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_helpAboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.m_appToolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.m_radioStatusToolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.m_openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.m_eventLogContextMenuStrip.SuspendLayout();
            this.m_mainTabControl.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_eventLogContextMenuStrip
            // 
            this.m_eventLogContextMenuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.m_eventLogContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_eventLogClearToolStripMenuItem});
            this.m_eventLogContextMenuStrip.Name = "m_eventLogContextMenuStrip";
            this.m_eventLogContextMenuStrip.Size = new System.Drawing.Size(102, 26);
            // 
            // m_eventLogClearToolStripMenuItem
            // 
            this.m_eventLogClearToolStripMenuItem.Name = "m_eventLogClearToolStripMenuItem";
            this.m_eventLogClearToolStripMenuItem.Size = new System.Drawing.Size(101, 22);
            this.m_eventLogClearToolStripMenuItem.Text = "Clear";
            this.m_eventLogClearToolStripMenuItem.Click += new System.EventHandler(this.OnEventLogClearToolStripMenuItem_Click);
            // 
            // m_saveFileDialog
            // 
            this.m_saveFileDialog.Filter = "Executable Files|*.exe";
            // 
            // m_argumentListTimer
            // 
            this.m_argumentListTimer.Interval = 1000;
            this.m_argumentListTimer.Tick += new System.EventHandler(this.OnArgumentListTimer_Tick);
            // 
            // m_mainTabControl
            // 
            this.m_mainTabControl.Controls.Add(this.tabPage1);
            this.m_mainTabControl.Controls.Add(this.m_mainFipscommTabPage);
            this.m_mainTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_mainTabControl.Location = new System.Drawing.Point(0, 24);
            this.m_mainTabControl.Name = "m_mainTabControl";
            this.m_mainTabControl.SelectedIndex = 0;
            this.m_mainTabControl.Size = new System.Drawing.Size(645, 392);
            this.m_mainTabControl.TabIndex = 2;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.m_successTextBox);
            this.tabPage1.Controls.Add(this.m_subFiles);
            this.tabPage1.Controls.Add(this.m_targetTextBox);
            this.tabPage1.Controls.Add(this.targetTextLabel);
            this.tabPage1.Controls.Add(this.m_eventLogListBox);
            this.tabPage1.Controls.Add(this.m_startButton);
            this.tabPage1.Controls.Add(this.m_stopButton);
            this.tabPage1.Controls.Add(this.label4);
            this.tabPage1.Controls.Add(this.m_statusLabel);
            this.tabPage1.Controls.Add(this.m_labelCurrPath);
            this.tabPage1.Controls.Add(this.m_downloadProgressBar);
            this.tabPage1.Controls.Add(this.m_currentDownloadLabel);
            this.tabPage1.Controls.Add(this.m_file1BrowseButton);
            this.tabPage1.Controls.Add(this.m_file1TextBox);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(637, 366);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Radio";
            this.tabPage1.UseVisualStyleBackColor = true;
            this.tabPage1.Click += new System.EventHandler(this.tabPage1_Click);
            // 
            // m_subFiles
            // 
            this.m_subFiles.FormattingEnabled = true;
            this.m_subFiles.Location = new System.Drawing.Point(423, 45);
            this.m_subFiles.Margin = new System.Windows.Forms.Padding(2);
            this.m_subFiles.Name = "m_subFiles";
            this.m_subFiles.Size = new System.Drawing.Size(200, 82);
            this.m_subFiles.TabIndex = 106;
            // 
            // m_targetTextBox
            // 
            this.m_targetTextBox.AutoSize = true;
            this.m_targetTextBox.Location = new System.Drawing.Point(62, 45);
            this.m_targetTextBox.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.m_targetTextBox.Name = "m_targetTextBox";
            this.m_targetTextBox.Size = new System.Drawing.Size(0, 13);
            this.m_targetTextBox.TabIndex = 105;
            // 
            // targetTextLabel
            // 
            this.targetTextLabel.AutoSize = true;
            this.targetTextLabel.Location = new System.Drawing.Point(11, 45);
            this.targetTextLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.targetTextLabel.Name = "targetTextLabel";
            this.targetTextLabel.Size = new System.Drawing.Size(44, 13);
            this.targetTextLabel.TabIndex = 104;
            this.targetTextLabel.Text = "Target: ";
            // 
            // m_successTextBox
            // 
            this.m_successTextBox.AutoSize = true;
            this.m_successTextBox.BackColor = System.Drawing.Color.Black;
            this.m_successTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 50F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_successTextBox.ForeColor = System.Drawing.Color.LimeGreen;
            this.m_successTextBox.Location = new System.Drawing.Point(126, 120);
            this.m_successTextBox.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.m_successTextBox.Name = "m_successTextBox";
            this.m_successTextBox.Size = new System.Drawing.Size(384, 76);
            this.m_successTextBox.TabIndex = 104;
            this.m_successTextBox.Text = "SUCCESS!";
            this.m_successTextBox.Visible = false;
            // 
            // m_eventLogListBox
            // 
            this.m_eventLogListBox.ContextMenuStrip = this.m_eventLogContextMenuStrip;
            this.m_eventLogListBox.FormattingEnabled = true;
            this.m_eventLogListBox.Location = new System.Drawing.Point(11, 203);
            this.m_eventLogListBox.MaximumSize = new System.Drawing.Size(612, 186);
            this.m_eventLogListBox.Name = "m_eventLogListBox";
            this.m_eventLogListBox.Size = new System.Drawing.Size(612, 108);
            this.m_eventLogListBox.TabIndex = 16;
            // 
            // m_startButton
            // 
            this.m_startButton.Location = new System.Drawing.Point(466, 321);
            this.m_startButton.Name = "m_startButton";
            this.m_startButton.Size = new System.Drawing.Size(75, 23);
            this.m_startButton.TabIndex = 25;
            this.m_startButton.Text = "Start";
            this.m_startButton.UseVisualStyleBackColor = true;
            this.m_startButton.Click += new System.EventHandler(this.OnStartButtonClick);
            // 
            // m_stopButton
            // 
            this.m_stopButton.Location = new System.Drawing.Point(548, 321);
            this.m_stopButton.Name = "m_stopButton";
            this.m_stopButton.Size = new System.Drawing.Size(75, 23);
            this.m_stopButton.TabIndex = 26;
            this.m_stopButton.Text = "Stop";
            this.m_stopButton.UseVisualStyleBackColor = true;
            this.m_stopButton.Click += new System.EventHandler(this.OnStopButton_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(9, 186);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(59, 13);
            this.label4.TabIndex = 80;
            this.label4.Text = "Event Log:";
            // 
            // m_statusLabel
            // 
            this.m_statusLabel.AutoSize = true;
            this.m_statusLabel.Location = new System.Drawing.Point(9, 326);
            this.m_statusLabel.Name = "m_statusLabel";
            this.m_statusLabel.Size = new System.Drawing.Size(77, 13);
            this.m_statusLabel.TabIndex = 81;
            this.m_statusLabel.Text = "Status:  Ready";
            // 
            // m_labelCurrPath
            // 
            this.m_labelCurrPath.AutoSize = true;
            this.m_labelCurrPath.Location = new System.Drawing.Point(9, 17);
            this.m_labelCurrPath.Name = "m_labelCurrPath";
            this.m_labelCurrPath.Size = new System.Drawing.Size(78, 13);
            this.m_labelCurrPath.TabIndex = 64;
            this.m_labelCurrPath.Text = "Select *.bk file:";
            this.m_labelCurrPath.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.m_labelCurrPath.Click += new System.EventHandler(this.label1_Click);
            // 
            // m_downloadProgressBar
            // 
            this.m_downloadProgressBar.Location = new System.Drawing.Point(10, 153);
            this.m_downloadProgressBar.Name = "m_downloadProgressBar";
            this.m_downloadProgressBar.Size = new System.Drawing.Size(612, 23);
            this.m_downloadProgressBar.TabIndex = 79;
            // 
            // m_currentDownloadLabel
            // 
            this.m_currentDownloadLabel.AutoSize = true;
            this.m_currentDownloadLabel.Location = new System.Drawing.Point(9, 136);
            this.m_currentDownloadLabel.Name = "m_currentDownloadLabel";
            this.m_currentDownloadLabel.Size = new System.Drawing.Size(146, 13);
            this.m_currentDownloadLabel.TabIndex = 78;
            this.m_currentDownloadLabel.Text = "Currently downloading:  None";
            // 
            // m_file1BrowseButton
            // 
            this.m_file1BrowseButton.Location = new System.Drawing.Point(548, 13);
            this.m_file1BrowseButton.Name = "m_file1BrowseButton";
            this.m_file1BrowseButton.Size = new System.Drawing.Size(75, 23);
            this.m_file1BrowseButton.TabIndex = 2;
            this.m_file1BrowseButton.Text = "Browse";
            this.m_file1BrowseButton.UseVisualStyleBackColor = true;
            this.m_file1BrowseButton.Click += new System.EventHandler(this.OnBrowseButton_Click);
            // 
            // m_file1TextBox
            // 
            this.m_file1TextBox.Location = new System.Drawing.Point(91, 15);
            this.m_file1TextBox.Name = "m_file1TextBox";
            this.m_file1TextBox.Size = new System.Drawing.Size(452, 20);
            this.m_file1TextBox.TabIndex = 1;
            this.m_file1TextBox.TextChanged += new System.EventHandler(this.m_file1TextBox_TextChanged);
            // 
            // m_mainFipscommTabPage
            // 
            this.m_mainFipscommTabPage.Location = new System.Drawing.Point(4, 22);
            this.m_mainFipscommTabPage.Margin = new System.Windows.Forms.Padding(2);
            this.m_mainFipscommTabPage.Name = "m_mainFipscommTabPage";
            this.m_mainFipscommTabPage.Padding = new System.Windows.Forms.Padding(2);
            this.m_mainFipscommTabPage.Size = new System.Drawing.Size(637, 366);
            this.m_mainFipscommTabPage.TabIndex = 1;
            this.m_mainFipscommTabPage.UseVisualStyleBackColor = true;
            // 
            // menuStrip1
            // 
            this.menuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Padding = new System.Windows.Forms.Padding(4, 2, 0, 2);
            this.menuStrip1.Size = new System.Drawing.Size(645, 24);
            this.menuStrip1.TabIndex = 3;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_helpPlacingTheRadioInFlashModeToolStripMenuItem,
            this.m_helpAboutToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.fileToolStripMenuItem.Text = "&Help";
            // 
            // m_helpPlacingTheRadioInFlashModeToolStripMenuItem
            // 
            this.m_helpPlacingTheRadioInFlashModeToolStripMenuItem.Name = "m_helpPlacingTheRadioInFlashModeToolStripMenuItem";
            this.m_helpPlacingTheRadioInFlashModeToolStripMenuItem.Size = new System.Drawing.Size(247, 22);
            this.m_helpPlacingTheRadioInFlashModeToolStripMenuItem.Text = "Placing the radio in flash mode...";
            this.m_helpPlacingTheRadioInFlashModeToolStripMenuItem.Click += new System.EventHandler(this.OnHelpPlacingTheRadioInFlashModeToolStripMenuItem_Click);
            // 
            // m_helpAboutToolStripMenuItem
            // 
            this.m_helpAboutToolStripMenuItem.Name = "m_helpAboutToolStripMenuItem";
            this.m_helpAboutToolStripMenuItem.Size = new System.Drawing.Size(247, 22);
            this.m_helpAboutToolStripMenuItem.Text = "About";
            this.m_helpAboutToolStripMenuItem.Click += new System.EventHandler(this.OnHelpAboutToolStripMenuItem_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_appToolStripStatusLabel,
            this.m_radioStatusToolStripStatusLabel});
            this.statusStrip1.Location = new System.Drawing.Point(0, 394);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Padding = new System.Windows.Forms.Padding(2, 0, 14, 0);
            this.statusStrip1.Size = new System.Drawing.Size(645, 22);
            this.statusStrip1.TabIndex = 4;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // m_appToolStripStatusLabel
            // 
            this.m_appToolStripStatusLabel.Name = "m_appToolStripStatusLabel";
            this.m_appToolStripStatusLabel.Size = new System.Drawing.Size(629, 17);
            this.m_appToolStripStatusLabel.Spring = true;
            this.m_appToolStripStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_radioStatusToolStripStatusLabel
            // 
            this.m_radioStatusToolStripStatusLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_radioStatusToolStripStatusLabel.Name = "m_radioStatusToolStripStatusLabel";
            this.m_radioStatusToolStripStatusLabel.Size = new System.Drawing.Size(0, 17);
            this.m_radioStatusToolStripStatusLabel.Text = "Comm Image here...";
            // 
            // m_openFileDialog
            // 
            this.m_openFileDialog.Filter = "PRIROLOR files (*.bk)|*.bk";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(645, 416);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.m_mainTabControl);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.Text = "Flash Update - Lightning 2.x.x";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnMainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Shown += new System.EventHandler(this.OnMainForm_Shown);
            this.m_eventLogContextMenuStrip.ResumeLayout(false);
            this.m_mainTabControl.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
