/*
 * Collects a target device, a build or release name and an editor version in a fixed-size dialog
 * whose controls are public, so the caller reads their values directly. OK hides the form only
 * once a build name has been typed. Cancel and the window's close box both hide it and set
 * canceled. A close by the user is cancelled, so the form object and its values stay usable
 * afterward.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Lightning
{
    public class CustomPopupWithTextField : Form
    {
        /// <summary>
        /// Starts false in the constructor and becomes true on Cancel or a user close. OK never
        /// resets it, so a true value from an earlier cancel remains.
        /// </summary>
        public bool canceled;
        private System.ComponentModel.IContainer components = null;

        public TextBox m_applicationBuildNameTextBox;
        public System.Windows.Forms.Label m_applicationBuildNameLabel;

        public ComboBox m_targetComboBox;
        public System.Windows.Forms.Label m_targetLabel;
        public Label label1;
        public System.Windows.Forms.Button m_OKButton;

        public TextBox m_applicationNeoVisionTextBox;
        public System.Windows.Forms.Label m_applicationNeoVisionLabel;
        public System.Windows.Forms.Button m_cancel;

        public CustomPopupWithTextField()
        {
            InitializeComponent();
            canceled = false;
        }
        /// <summary>
        /// Replaces the five entries the designer adds with the given list.
        /// </summary>
        public void SetTargetDevices(String[] targets)
        {
            m_targetComboBox.Items.Clear();
            m_targetComboBox.Items.AddRange(targets);
        }

        private void m_OKButton_Click(object sender, EventArgs e)
        {
            // Only an exactly empty string is rejected; a name made of spaces passes.
            if (m_applicationBuildNameTextBox.Text != "")
                Visible = false;
            else
                MessageBox.Show("Please specify a build name before closing the popup.", "ERROR", MessageBoxButtons.OK);
        }

        private void m_cancel_Click(object sender, EventArgs e)
        {
            Visible = false;
            canceled = true;
        }

        private void CustomPopupWithTextField_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A shutdown lets the form close normally, and so does any reason other than a user
            // close.
            if (e.CloseReason == CloseReason.WindowsShutDown) return;

            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Visible = false;
                canceled = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_applicationBuildNameTextBox = new System.Windows.Forms.TextBox();
            this.m_applicationBuildNameLabel = new System.Windows.Forms.Label();
            this.m_targetComboBox = new System.Windows.Forms.ComboBox();
            this.m_targetLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_applicationNeoVisionTextBox = new System.Windows.Forms.TextBox();
            this.m_applicationNeoVisionLabel = new System.Windows.Forms.Label();
            this.m_cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_applicationBuildNameTextBox
            // 
            this.m_applicationBuildNameTextBox.Location = new System.Drawing.Point(169, 89);
            this.m_applicationBuildNameTextBox.Margin = new System.Windows.Forms.Padding(4);
            this.m_applicationBuildNameTextBox.Name = "m_applicationBuildNameTextBox";
            this.m_applicationBuildNameTextBox.Size = new System.Drawing.Size(223, 22);
            this.m_applicationBuildNameTextBox.TabIndex = 2;
            // 
            // m_applicationBuildNameLabel
            // 
            this.m_applicationBuildNameLabel.AutoSize = true;
            this.m_applicationBuildNameLabel.Location = new System.Drawing.Point(12, 92);
            this.m_applicationBuildNameLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.m_applicationBuildNameLabel.Name = "m_applicationBuildNameLabel";
            this.m_applicationBuildNameLabel.Size = new System.Drawing.Size(140, 17);
            this.m_applicationBuildNameLabel.Text = "Build/Release Name:";
            // 
            // m_targetComboBox
            // 
            this.m_targetComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_targetComboBox.FormattingEnabled = true;
            this.m_targetComboBox.Items.AddRange(new object[] {
            "Portable",
            "Mobile",
            "Control Head",
            "Handheld Control Head",
            "Portable-G2"});
            this.m_targetComboBox.Location = new System.Drawing.Point(169, 43);
            this.m_targetComboBox.Margin = new System.Windows.Forms.Padding(4);
            this.m_targetComboBox.Name = "m_targetComboBox";
            this.m_targetComboBox.Size = new System.Drawing.Size(223, 24);
            this.m_targetComboBox.TabIndex = 1;
            // 
            // m_targetLabel
            // 
            this.m_targetLabel.AutoSize = true;
            this.m_targetLabel.Location = new System.Drawing.Point(12, 46);
            this.m_targetLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.m_targetLabel.Name = "m_targetLabel";
            this.m_targetLabel.Size = new System.Drawing.Size(101, 17);
            this.m_targetLabel.Text = "Target Device:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(174, 17);
            this.label1.Text = "Please enter the following:";
            // 
            // m_OKButton
            // 
            this.m_OKButton.Location = new System.Drawing.Point(236, 176);
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.Size = new System.Drawing.Size(75, 23);
            this.m_OKButton.TabIndex = 4;
            this.m_OKButton.Text = "OK";
            this.m_OKButton.UseVisualStyleBackColor = true;
            this.m_OKButton.Click += new System.EventHandler(this.m_OKButton_Click);
            // 
            // m_applicationNeoVisionTextBox
            // 
            this.m_applicationNeoVisionTextBox.Location = new System.Drawing.Point(169, 136);
            this.m_applicationNeoVisionTextBox.Margin = new System.Windows.Forms.Padding(4);
            this.m_applicationNeoVisionTextBox.Name = "m_applicationNeoVisionTextBox";
            this.m_applicationNeoVisionTextBox.Size = new System.Drawing.Size(223, 22);
            this.m_applicationNeoVisionTextBox.TabIndex = 3;
            // 
            // m_applicationNeoVisionLabel
            // 
            this.m_applicationNeoVisionLabel.AutoSize = true;
            this.m_applicationNeoVisionLabel.Location = new System.Drawing.Point(12, 141);
            this.m_applicationNeoVisionLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.m_applicationNeoVisionLabel.Name = "m_applicationNeoVisionLabel";
            this.m_applicationNeoVisionLabel.Size = new System.Drawing.Size(149, 17);
            this.m_applicationNeoVisionLabel.Text = "Compatible Editor Ver:";
            // 
            // m_cancel
            // 
            this.m_cancel.Location = new System.Drawing.Point(317, 176);
            this.m_cancel.Name = "m_cancel";
            this.m_cancel.Size = new System.Drawing.Size(75, 23);
            this.m_cancel.TabIndex = 5;
            this.m_cancel.Text = "Cancel";
            this.m_cancel.UseVisualStyleBackColor = true;
            this.m_cancel.Click += new System.EventHandler(this.m_cancel_Click);
            // 
            // CustomPopupWithTextField
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(419, 211);
            this.Controls.Add(this.m_cancel);
            this.Controls.Add(this.m_applicationNeoVisionTextBox);
            this.Controls.Add(this.m_applicationNeoVisionLabel);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_applicationBuildNameTextBox);
            this.Controls.Add(this.m_applicationBuildNameLabel);
            this.Controls.Add(this.m_targetComboBox);
            this.Controls.Add(this.m_targetLabel);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "CustomPopupWithTextField";
            this.RightToLeftLayout = true;
            this.Text = "Information Needed";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CustomPopupWithTextField_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
