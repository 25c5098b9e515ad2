/*
 * Shows a fixed-size About dialog centred on its parent. The constructor has InitializeComponent
 * create and place the three labels and the OK button, then fills in their texts; OK is the accept
 * button and closes the dialog with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CommonMirevel.GUI
{
    /// <summary>
    /// About dialog: the application name, its version and the copyright, closed with OK.
    /// </summary>
    public class AboutBox : Form
    {
        private Label m_nameLabel;
        private Label m_versionLabel;
        private Label m_copyrightLabel;
        private Button m_okButton;

        public AboutBox(string applicationName, string version, string copyright)
        {
            // Must come first: the labels written below do not exist until it creates them.
            InitializeComponent();

            Text = "About " + applicationName;
            m_nameLabel.Text = applicationName;
            m_versionLabel.Text = "Version " + version;
            m_copyrightLabel.Text = copyright;
        }

        private void InitializeComponent()
        {
            m_nameLabel = new Label();
            m_versionLabel = new Label();
            m_copyrightLabel = new Label();
            m_okButton = new Button();
            SuspendLayout();

            m_nameLabel.Name = "m_nameLabel";
            m_nameLabel.Location = new Point(12, 12);
            m_nameLabel.Size = new Size(270, 20);
            m_nameLabel.Font = new Font(Font, FontStyle.Bold);

            m_versionLabel.Name = "m_versionLabel";
            m_versionLabel.Location = new Point(12, 38);
            m_versionLabel.Size = new Size(270, 20);

            m_copyrightLabel.Name = "m_copyrightLabel";
            m_copyrightLabel.Location = new Point(12, 64);
            m_copyrightLabel.Size = new Size(270, 20);

            m_okButton.Name = "m_okButton";
            m_okButton.Text = "OK";
            m_okButton.Location = new Point(207, 96);
            m_okButton.Size = new Size(75, 25);
            m_okButton.DialogResult = DialogResult.OK;

            AcceptButton = m_okButton;
            ClientSize = new Size(294, 133);
            Controls.Add(m_nameLabel);
            Controls.Add(m_versionLabel);
            Controls.Add(m_copyrightLabel);
            Controls.Add(m_okButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "AboutBox";
            ResumeLayout(false);
        }
    }
}
