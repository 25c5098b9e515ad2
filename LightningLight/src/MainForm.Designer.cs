namespace LightningLight
{
partial class MainForm
{
/// <summary>
/// Required designer variable.
/// </summary>
private System.ComponentModel.IContainer components;

private System.Windows.Forms.Label m_currentDownloadLabel;
private System.Windows.Forms.ProgressBar m_downloadProgressBar;
private System.Windows.Forms.ToolTip m_toolTip;
private System.Windows.Forms.OpenFileDialog m_openFileDialog;
private System.Windows.Forms.ListBox m_eventLogListBox;
private System.Windows.Forms.Label label4;
private System.Windows.Forms.Label m_statusLabel;
private System.Windows.Forms.Button m_stopButton;
private System.Windows.Forms.ContextMenuStrip m_eventLogContextMenuStrip;
private System.Windows.Forms.ToolStripMenuItem m_eventLogClearToolStripMenuItem;
private System.Windows.Forms.Button m_startButton;
private System.Windows.Forms.ListBox m_buildsListBox;
private System.Windows.Forms.Label label7;
private System.Windows.Forms.Timer m_argumentListTimer;
private System.Windows.Forms.Label m_neoVisionVersionLabel;
private System.Windows.Forms.Label label1;
private System.Windows.Forms.TextBox m_targetTextBox;
private System.Windows.Forms.ListBox m_filesToFlashListBox;
private System.Windows.Forms.Label label2;
private System.Windows.Forms.CheckBox m_autoWriteCheckbox;
private System.Windows.Forms.MenuStrip menuStrip1;
private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
private System.Windows.Forms.ToolStripMenuItem flashLegacyG2sToolStripMenuItem;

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
/// Required method for Designer support.
/// </summary>
private void InitializeComponent()
{
    this.components = new System.ComponentModel.Container();
    this.m_currentDownloadLabel = new System.Windows.Forms.Label();
    this.m_downloadProgressBar = new System.Windows.Forms.ProgressBar();
    this.m_openFileDialog = new System.Windows.Forms.OpenFileDialog();
    this.m_toolTip = new System.Windows.Forms.ToolTip(this.components);
    this.m_eventLogListBox = new System.Windows.Forms.ListBox();
    this.m_eventLogContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
    this.m_eventLogClearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
    this.label4 = new System.Windows.Forms.Label();
    this.m_statusLabel = new System.Windows.Forms.Label();
    this.m_stopButton = new System.Windows.Forms.Button();
    this.m_startButton = new System.Windows.Forms.Button();
    this.m_buildsListBox = new System.Windows.Forms.ListBox();
    this.label7 = new System.Windows.Forms.Label();
    this.m_argumentListTimer = new System.Windows.Forms.Timer(this.components);
    this.m_neoVisionVersionLabel = new System.Windows.Forms.Label();
    this.label1 = new System.Windows.Forms.Label();
    this.m_targetTextBox = new System.Windows.Forms.TextBox();
    this.m_filesToFlashListBox = new System.Windows.Forms.ListBox();
    this.label2 = new System.Windows.Forms.Label();
    this.m_autoWriteCheckbox = new System.Windows.Forms.CheckBox();
    this.menuStrip1 = new System.Windows.Forms.MenuStrip();
    this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
    this.flashLegacyG2sToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
    this.m_eventLogContextMenuStrip.SuspendLayout();
    this.menuStrip1.SuspendLayout();
    this.SuspendLayout();
    // 
    // m_currentDownloadLabel
    // 
    this.m_currentDownloadLabel.AutoSize = true;
    this.m_currentDownloadLabel.Location = new System.Drawing.Point(12, 196);
    this.m_currentDownloadLabel.Name = "m_currentDownloadLabel";
    this.m_currentDownloadLabel.Size = new System.Drawing.Size(146, 13);
    this.m_currentDownloadLabel.TabIndex = 12;
    this.m_currentDownloadLabel.Text = "Currently downloading:  None";
    // 
    // m_downloadProgressBar
    // 
    this.m_downloadProgressBar.Location = new System.Drawing.Point(12, 212);
    this.m_downloadProgressBar.Name = "m_downloadProgressBar";
    this.m_downloadProgressBar.Size = new System.Drawing.Size(461, 23);
    this.m_downloadProgressBar.TabIndex = 13;
    // 
    // m_eventLogListBox
    // 
    this.m_eventLogListBox.ContextMenuStrip = this.m_eventLogContextMenuStrip;
    this.m_eventLogListBox.FormattingEnabled = true;
    this.m_eventLogListBox.Location = new System.Drawing.Point(12, 267);
    this.m_eventLogListBox.Name = "m_eventLogListBox";
    this.m_eventLogListBox.Size = new System.Drawing.Size(462, 95);
    this.m_eventLogListBox.TabIndex = 10;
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
    // label4
    // 
    this.label4.AutoSize = true;
    this.label4.Location = new System.Drawing.Point(12, 251);
    this.label4.Name = "label4";
    this.label4.Size = new System.Drawing.Size(59, 13);
    this.label4.TabIndex = 16;
    this.label4.Text = "Event Log:";
    // 
    // m_statusLabel
    // 
    this.m_statusLabel.AutoSize = true;
    this.m_statusLabel.Location = new System.Drawing.Point(12, 387);
    this.m_statusLabel.Name = "m_statusLabel";
    this.m_statusLabel.Size = new System.Drawing.Size(77, 13);
    this.m_statusLabel.TabIndex = 17;
    this.m_statusLabel.Text = "Status:  Ready";
    // 
    // m_stopButton
    // 
    this.m_stopButton.Location = new System.Drawing.Point(398, 378);
    this.m_stopButton.Name = "m_stopButton";
    this.m_stopButton.Size = new System.Drawing.Size(75, 23);
    this.m_stopButton.TabIndex = 11;
    this.m_stopButton.Text = "Stop";
    this.m_stopButton.UseVisualStyleBackColor = true;
    this.m_stopButton.EnabledChanged += new System.EventHandler(this.m_stopButton_EnabledChanged);
    this.m_stopButton.Click += new System.EventHandler(this.OnStopButton_Click);
    // 
    // m_startButton
    // 
    this.m_startButton.Location = new System.Drawing.Point(317, 378);
    this.m_startButton.Name = "m_startButton";
    this.m_startButton.Size = new System.Drawing.Size(75, 23);
    this.m_startButton.TabIndex = 18;
    this.m_startButton.Text = "Start";
    this.m_startButton.UseVisualStyleBackColor = true;
    this.m_startButton.EnabledChanged += new System.EventHandler(this.m_startButton_EnabledChanged);
    this.m_startButton.Click += new System.EventHandler(this.OnStartButtonClick);
    // 
    // m_buildsListBox
    // 
    this.m_buildsListBox.ContextMenuStrip = this.m_eventLogContextMenuStrip;
    this.m_buildsListBox.FormattingEnabled = true;
    this.m_buildsListBox.Location = new System.Drawing.Point(12, 73);
    this.m_buildsListBox.Name = "m_buildsListBox";
    this.m_buildsListBox.Size = new System.Drawing.Size(218, 108);
    this.m_buildsListBox.TabIndex = 32;
    this.m_buildsListBox.SelectedIndexChanged += new System.EventHandler(this.m_buildsListBox_SelectedIndexChanged);
    // 
    // label7
    // 
    this.label7.AutoSize = true;
    this.label7.Location = new System.Drawing.Point(12, 57);
    this.label7.Name = "label7";
    this.label7.Size = new System.Drawing.Size(38, 13);
    this.label7.TabIndex = 33;
    this.label7.Text = "Builds:";
    // 
    // m_argumentListTimer
    // 
    this.m_argumentListTimer.Tick += new System.EventHandler(this.OnArgumentListTimer_Tick);
    // 
    // m_neoVisionVersionLabel
    // 
    this.m_neoVisionVersionLabel.AutoSize = true;
    this.m_neoVisionVersionLabel.Location = new System.Drawing.Point(12, 38);
    this.m_neoVisionVersionLabel.Name = "m_neoVisionVersionLabel";
    this.m_neoVisionVersionLabel.Size = new System.Drawing.Size(194, 13);
    this.m_neoVisionVersionLabel.TabIndex = 34;
    this.m_neoVisionVersionLabel.Text = "Editor version associated with this build:";
    // 
    // label1
    // 
    this.label1.AutoSize = true;
    this.label1.Location = new System.Drawing.Point(278, 35);
    this.label1.Name = "label1";
    this.label1.Size = new System.Drawing.Size(41, 13);
    this.label1.TabIndex = 35;
    this.label1.Text = "Target:";
    // 
    // m_targetTextBox
    // 
    this.m_targetTextBox.Location = new System.Drawing.Point(339, 31);
    this.m_targetTextBox.Name = "m_targetTextBox";
    this.m_targetTextBox.ReadOnly = true;
    this.m_targetTextBox.Size = new System.Drawing.Size(135, 20);
    this.m_targetTextBox.TabIndex = 36;
    this.m_targetTextBox.Text = "Handheld Control Head";
    this.m_targetTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
    // 
    // m_filesToFlashListBox
    // 
    this.m_filesToFlashListBox.ContextMenuStrip = this.m_eventLogContextMenuStrip;
    this.m_filesToFlashListBox.FormattingEnabled = true;
    this.m_filesToFlashListBox.Location = new System.Drawing.Point(256, 73);
    this.m_filesToFlashListBox.Name = "m_filesToFlashListBox";
    this.m_filesToFlashListBox.Size = new System.Drawing.Size(218, 108);
    this.m_filesToFlashListBox.TabIndex = 37;
    // 
    // label2
    // 
    this.label2.AutoSize = true;
    this.label2.Location = new System.Drawing.Point(254, 56);
    this.label2.Name = "label2";
    this.label2.Size = new System.Drawing.Size(71, 13);
    this.label2.TabIndex = 38;
    this.label2.Text = "Files to Flash:";
    // 
    // m_autoWriteCheckbox
    // 
    this.m_autoWriteCheckbox.AutoSize = true;
    this.m_autoWriteCheckbox.Location = new System.Drawing.Point(220, 382);
    this.m_autoWriteCheckbox.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
    this.m_autoWriteCheckbox.Name = "m_autoWriteCheckbox";
    this.m_autoWriteCheckbox.Size = new System.Drawing.Size(76, 17);
    this.m_autoWriteCheckbox.TabIndex = 39;
    this.m_autoWriteCheckbox.Text = "Auto-Write";
    this.m_autoWriteCheckbox.UseVisualStyleBackColor = true;
    this.m_autoWriteCheckbox.CheckedChanged += new System.EventHandler(this.m_autoWriteCheckbox_CheckedChanged);
    // 
    // menuStrip1
    // 
    this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
    this.optionsToolStripMenuItem});
    this.menuStrip1.Location = new System.Drawing.Point(0, 0);
    this.menuStrip1.Name = "menuStrip1";
    this.menuStrip1.Size = new System.Drawing.Size(484, 24);
    this.menuStrip1.TabIndex = 40;
    this.menuStrip1.Text = "menuStrip1";
    // 
    // optionsToolStripMenuItem
    // 
    this.optionsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
    this.flashLegacyG2sToolStripMenuItem});
    this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
    this.optionsToolStripMenuItem.Size = new System.Drawing.Size(61, 20);
    this.optionsToolStripMenuItem.Text = "Options";
    // 
    // flashLegacyG2sToolStripMenuItem
    // 
    this.flashLegacyG2sToolStripMenuItem.CheckOnClick = true;
    this.flashLegacyG2sToolStripMenuItem.Name = "flashLegacyG2sToolStripMenuItem";
    this.flashLegacyG2sToolStripMenuItem.Size = new System.Drawing.Size(183, 22);
    this.flashLegacyG2sToolStripMenuItem.Text = "Flash <5.5.0c KNG2's";
    this.flashLegacyG2sToolStripMenuItem.Click += new System.EventHandler(this.flashLegacyG2sToolStripMenuItem_Click);
    // 
    // MainForm
    // 
    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    this.ClientSize = new System.Drawing.Size(484, 410);
    this.Controls.Add(this.menuStrip1);
    this.Controls.Add(this.m_autoWriteCheckbox);
    this.Controls.Add(this.label2);
    this.Controls.Add(this.m_filesToFlashListBox);
    this.Controls.Add(this.m_targetTextBox);
    this.Controls.Add(this.m_neoVisionVersionLabel);
    this.Controls.Add(this.m_startButton);
    this.Controls.Add(this.label1);
    this.Controls.Add(this.m_stopButton);
    this.Controls.Add(this.label7);
    this.Controls.Add(this.m_statusLabel);
    this.Controls.Add(this.m_buildsListBox);
    this.Controls.Add(this.label4);
    this.Controls.Add(this.m_eventLogListBox);
    this.Controls.Add(this.m_downloadProgressBar);
    this.Controls.Add(this.m_currentDownloadLabel);
    this.MainMenuStrip = this.menuStrip1;
    this.Name = "MainForm";
    this.Text = "Radio Flash Update - Lightning Light 1.0.0";
    this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnMainForm_FormClosing);
    this.Shown += new System.EventHandler(this.OnMainForm_Shown);
    this.m_eventLogContextMenuStrip.ResumeLayout(false);
    this.menuStrip1.ResumeLayout(false);
    this.menuStrip1.PerformLayout();
    this.ResumeLayout(false);
    this.PerformLayout();
}

#endregion
}
}
