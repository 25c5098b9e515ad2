/*
 * Runs a FIPSCOM flash download to an attached USB device from a panel that is moved into a
 * control supplied by the caller. Browse sorts the chosen file into the 16K, 32K or C-ACE box by
 * the type CommManager reports for it, and Start connects through CommManager and sends the first
 * usable file. CommManager's timeout and progress events are forwarded with Invoke, so the
 * matching update methods run on the form's thread and drive the progress bar. The end and timeout
 * updates report the outcome. Failures are recorded in m_fipscommError and turned into text by
 * ShowErrorMessage, which prints to the console in command-line mode and shows a message box
 * otherwise.
 */
using System;
using System.IO;

using System.Windows.Forms;

using Common;
using Common.GUI;
using CommonMirevel.Communications;
using CommonMirevel.Communications.MirevelUSB;

namespace Lightning
{
  public class FipscommForm : Form
  {
    /// <summary>
    /// Delegate types matching the private update methods, so those methods can be passed to Invoke
    /// with an argument array.
    /// </summary>
    public delegate void CommTimeoutUpdateDelegate(bool isRead);
    public delegate void ProgressStartUpdateDelegate(int minProgressValue, int maxProgressValue);
    public delegate void ProgressUpdateDelegate(int progressValue);

    private enum State
    {
      IDLE,
      COMM
    }

    /// <summary>
    /// Failure of the current flash attempt. DoFlashFipscom resets it to NONE, and ShowErrorMessage
    /// shows nothing for NONE.
    /// </summary>
    private enum Error
    {
      NONE,
      CONNECT,
      READ_TIMED_OUT,
      WRITE_TIMED_OUT,
      FILE_NOT_EXIST,
      FIPSCOM_UPDATE_FAILED,
      FIPSCOM_FILE_OPEN
    }

    private const string STRING_FIPSCOM_UPDATED = "Fipscom updated";

    private CommManager m_commManager;
    private CommTimeoutUpdateDelegate m_commTimeoutUpdateDelegate;
    private ProgressStartUpdateDelegate m_progressStartUpdateDelegate;
    private ProgressUpdateDelegate m_progressUpdateDelegate;
    private Common.VoidDelegate m_progressEndUpdateDelegate;
    /// <summary>
    /// Reusable argument arrays for Invoke. The one-slot array is shared by the timeout and
    /// progress handlers; the two-slot array carries minimum and maximum.
    /// </summary>
    private Object[] m_invoke1ArgsBuffer;
    private Object[] m_invoke2ArgsBuffer;
    
    private Error m_fipscommError;
    private State m_fipscommState;

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Timer m_networkCardPlugInTimer;
    private System.Windows.Forms.Panel m_fipscommPanel;
    private System.Windows.Forms.ProgressBar m_downloadProgressBar;
    private System.Windows.Forms.Timer m_tempMessageTimer;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Button m_fileBrowseButton;
    private System.Windows.Forms.TextBox m_fileTextBox16;
    private System.Windows.Forms.Button m_startButton;
    private System.Windows.Forms.OpenFileDialog m_openFileDialog;
    private System.Windows.Forms.TextBox m_fileTextBox32;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.TextBox m_fileTextBoxCACE;
    private System.Windows.Forms.Label label3;

    /// <summary>
    /// Order matters: the designer controls must exist before the panel is moved, and Initialize
    /// creates the delegates that the CommManager handlers wired next pass to Invoke.
    /// </summary>
    public FipscommForm(Control Parent, MainForm deviceNotificationForm)
    {
      InitializeComponent();

      // Moves the whole panel of controls into the caller's control, so the panel is shown there
      // rather than in this form.
      m_fipscommPanel.Parent = Parent;
      Initialize();
      CreateCommManager(deviceNotificationForm);
    }

    private void Initialize()
    {
      m_fipscommState = State.IDLE;
      m_fipscommError = Error.NONE;

      m_progressStartUpdateDelegate = new ProgressStartUpdateDelegate(ProgressStartUpdate);
      m_progressUpdateDelegate = new ProgressUpdateDelegate(ProgressUpdate);
      m_invoke1ArgsBuffer = new Object[1];
      m_invoke2ArgsBuffer = new Object[2];

      m_progressEndUpdateDelegate = new Common.VoidDelegate(ProgressEndUpdate);
      m_commTimeoutUpdateDelegate = new CommTimeoutUpdateDelegate(CommTimeoutUpdate);

      // Both timers are one-shot 4-second delays. Each is enabled by the code that needs it and
      // disables itself in its Tick handler.
      m_networkCardPlugInTimer.Interval = 4000;
      m_networkCardPlugInTimer.Enabled = false;

      m_tempMessageTimer.Interval = 4000;
      m_tempMessageTimer.Enabled = false;
    }

    /// <summary>
    /// Fills only the 16K box and leaves the others as they are. DoFlashFipscom tries the 16K box
    /// first, so this path is used whenever it names an existing file.
    /// </summary>
    public void SetFileName(String fileName)
    {
        m_fileTextBox16.Text = fileName;
    }

    public void CreateCommManager(MainForm deviceNotificationForm)
    {
      // Showing and then hiding the form creates its window handle, which the Invoke calls in the
      // CommManager handlers need.
      Visible = true;

      m_commManager = new CommManager(deviceNotificationForm);
      // Device search events go straight to the main form, while timeout and progress events come
      // to this form.
      m_commManager.OnDeviceSearchEvent += new CommManager.DeviceSearchEventHandler(deviceNotificationForm.OnDevice_Search);
      m_commManager.OnDeviceSearchEndEvent += new CommManager.DeviceSearchEndEventHandler(deviceNotificationForm.OnDevice_SearchEnd);
      m_commManager.OnCommTimeoutEvent += new CommManager.CommTimeoutEventHandler(OnCommManager_CommTimeout);
      m_commManager.OnProgressStartEvent += new CommManager.ProgressStartEventHandler(OnCommManager_ProgressStart);
      m_commManager.OnProgressEvent += new CommManager.ProgressEventHandler(OnCommManager_Progress);
      m_commManager.OnProgressEndEvent += new CommManager.ProgressEndEventHandler(OnCommManager_ProgressEnd);

      Visible = false;
    }
       
    private void OnCommManager_CommTimeout(Object commManager, CommTimeoutEventArgs e)
    {
      // Invoke waits until the update method has run on the form's thread, so the buffer is read
      // before this handler returns.
      m_invoke1ArgsBuffer[0] = e.IsRead;
      Invoke(m_commTimeoutUpdateDelegate, m_invoke1ArgsBuffer);
    }

    private void OnCommManager_ProgressStart(Object commManager, ProgressStartEventArgs progressStartArgs)
    {
      m_invoke2ArgsBuffer[0] = progressStartArgs.MinValue;
      m_invoke2ArgsBuffer[1] = progressStartArgs.MaxValue;
      Invoke(m_progressStartUpdateDelegate, m_invoke2ArgsBuffer);
    }

    private void OnCommManager_Progress(Object commManager, ProgressEventArgs progressArgs)
    {
      m_invoke1ArgsBuffer[0] = progressArgs.ProgressValue;
      Invoke(m_progressUpdateDelegate, m_invoke1ArgsBuffer);
    }

    private void OnCommManager_ProgressEnd(Object commManager, ProgressEndEventArgs progressEndArgs)
    {
      Invoke(m_progressEndUpdateDelegate);
    }
    
    private void OnNetworkCardPlugInTimer_Tick(object sender, EventArgs e)
    {
      // Restores the cursor that OnDeviceChange set to waiting when a SAVANNA device arrived.
      Cursor = Cursors.Default;
      m_networkCardPlugInTimer.Enabled = false;
    }

    private void OnTempMessageTimer_Tick(object sender, EventArgs e)
    {
      // Clears the status line four seconds after ShowTempMessage set it.
      Program.MainWin.DisplayStatus("");
      m_tempMessageTimer.Enabled = false;
    }

    private void ProgressStartUpdate(int minProgressValue, int maxProgressValue)
    {
      // Value is zeroed before the range changes, so each download starts from an empty bar.
      m_downloadProgressBar.Value   = 0;
      m_downloadProgressBar.Minimum = minProgressValue;
      m_downloadProgressBar.Maximum = maxProgressValue;
    }

    private void ProgressUpdate(int progressValue)
    {
      // In command-line mode each progress event prints one dot instead of moving the bar.
      if (Program.MainWin.IsCommandLineMode())
        Console.Write(".");
      else
        m_downloadProgressBar.Value = progressValue;
    }

    private void ProgressEndUpdate()
    {
      // Runs when CommManager signals the end of the transfer. The link is closed before the
      // outcome is queried.
      m_commManager.Disconnect();
      m_downloadProgressBar.Value = 0;
      String additionalErrorDetailsString = "";

      // IsFipscomUpdateSuccess may fill in a reason. ShowErrorMessage appends it after a new line,
      // as "Reason: " followed by the detail and a full stop.
      if (!m_commManager.IsFipscomUpdateSuccess(ref additionalErrorDetailsString))
      {
        m_fipscommError = Error.FIPSCOM_UPDATE_FAILED;
        ShowErrorMessage(additionalErrorDetailsString);
        Program.MainWin.SetError(MainForm.Error.FIPSCOM_INCOMPLETE);
      }
      else
      {
        // The success message appears only if no error, such as a timeout, was recorded during
        // this attempt.
        if (m_fipscommError == Error.NONE)
          ShowTempMessage(STRING_FIPSCOM_UPDATED);
      }
      // In command-line mode the console is closed whether the update succeeded or not.
      if(Program.MainWin.IsCommandLineMode()){

        Program.MainWin.CloseApplicationConsole();
      }
    }

    public void ShowCommStatus()
    {
      Program.MainWin.ShowCommStatus(m_commManager.IsSupportedDeviceFound());
    }

    private void ShowTempMessage(String message)
    {
      Program.MainWin.DisplayStatus(message);
      m_tempMessageTimer.Enabled = true;
    }
    
    private void CommTimeoutUpdate(bool isRead)
    {
      // CommManager is told of the timeout first. The attempt is reported as failed only if
      // CommManager is then in its ERROR state, with read or write chosen from isRead; otherwise
      // nothing is shown.
      m_commManager.FipscomUpdateTimeout();

      if (m_commManager.CommState == CommManager.State.ERROR)
      {
        m_downloadProgressBar.Value = 0;
        m_fipscommError = isRead ? Error.READ_TIMED_OUT : Error.WRITE_TIMED_OUT;
        ShowErrorMessage(null);
        Program.MainWin.SetError(MainForm.Error.FIPSCOM_INCOMPLETE);
        if (Program.MainWin.IsCommandLineMode())
        {
          Program.MainWin.CloseApplicationConsole();
        }
      }
    }

    private void ShowErrorMessage(String additionalErrorDetailsString)
    {
      bool showErrorMessage = true;
      String errorMessage;

      // CONNECT chooses its wording by asking whether any supported device is present.
      switch (m_fipscommError)
      {
        case Error.CONNECT:
          if (m_commManager.IsSupportedDeviceFound())
            errorMessage = "Unable to connect to the attached device.";
          else
            errorMessage = "There is no attached device.";
          break;

        case Error.READ_TIMED_OUT:
          errorMessage = "A timeout occurred while reading data.";
          break;

        case Error.WRITE_TIMED_OUT:
          errorMessage = "A timeout occurred while writing data.";
          break;

        case Error.FILE_NOT_EXIST:
          errorMessage = "The specified file does not exists.";
          break;

        case Error.FIPSCOM_UPDATE_FAILED:
          errorMessage = "FIPSCOM update failed.";
          if (additionalErrorDetailsString != null)
          {
            errorMessage += "\nReason: ";
            errorMessage += additionalErrorDetailsString;
            errorMessage += ".";
          }
          break;

        case Error.FIPSCOM_FILE_OPEN:
          errorMessage = "Error opening the selected FIPSCOM flash file.";
          break;

        // NONE lands here, so a caller can call this whatever the state, and nothing is shown when
        // no error is set.
        default:
          showErrorMessage = false;
          errorMessage = "";
          break;
      }

      if (showErrorMessage)
      {
        if(Program.MainWin.IsCommandLineMode()) { Console.WriteLine(errorMessage);}
        else
            GUIUtil.MessageBoxError("Lightning", errorMessage);
      }
    }
    
    public void DoFlashFipscom()
    {
      // Reset first so that an earlier attempt's failure does not affect this attempt's result.
      m_fipscommError = Error.NONE;
      if (m_commManager.Connect())
      {
          // Boxes are tried in the order 16K, 32K, C-ACE, and the first whose trimmed text names
          // an existing file is sent. For example, with an empty 16K box and a valid 32K path, the
          // 32K file is sent and the C-ACE box is not checked.
          if (m_fileTextBox16.Text.Length > 0 && File.Exists(m_fileTextBox16.Text.Trim()))
          {
              // The result of this transfer is checked in ProgressEndUpdate when CommManager
              // signals the end.
              m_commManager.StartTransfer(CommManager.Transfer.FIPSCOMM_DOWNLOAD, m_fileTextBox16.Text.Trim(), null);
          }
          else if (m_fileTextBox32.Text.Length > 0 && File.Exists(m_fileTextBox32.Text.Trim()))
          {
              m_commManager.StartTransfer(CommManager.Transfer.FIPSCOMM_DOWNLOAD, m_fileTextBox32.Text.Trim(), null);
          }
          else if (m_fileTextBoxCACE.Text.Length > 0 && File.Exists(m_fileTextBoxCACE.Text.Trim()))
          {
              m_commManager.StartTransfer(CommManager.Transfer.FIPSCOMM_DOWNLOAD, m_fileTextBoxCACE.Text.Trim(), null);
          }
          else
          {
              m_fipscommError = Error.FILE_NOT_EXIST;
              // The link opened above is closed again because no file will be sent.
              m_commManager.Disconnect();
          }
      }
      else
      {
        m_fipscommError = Error.CONNECT;
      }
      // Shows nothing when the error is still NONE.
      ShowErrorMessage(null);

      if (m_fipscommError != Error.NONE)
      {
        Program.MainWin.SetError(MainForm.Error.FIPSCOM_INCOMPLETE);
        if (Program.MainWin.IsCommandLineMode())
        {
          Program.MainWin.CloseApplicationConsole();
        }
      }
    }

    public void OnDeviceChange(Message message)
    {
      try
      {
        if (CommManager.IsDeviceInterface(message))
        {
          int context = message.WParam.ToInt32();                        // change reason
          USBDevice.DeviceType deviceType;
          switch (context)
          {
            case Win32.DBT_DEVICEARRIVAL:
              {

                // On arrival the device type is read from the message and passed to CommManager. A
                // SAVANNA device also gets a wait cursor and a status message for four seconds.
                deviceType = USBDevice.GetDeviceType(message);
                m_commManager.SetCommDeviceType(deviceType);
                if (deviceType == USBDevice.DeviceType.SAVANNA)
                {
                  Cursor = Cursors.WaitCursor;
                  m_networkCardPlugInTimer.Enabled = true;
                  ShowTempMessage("Setting up the plugged in device's network interface...");
                }
                break;
              }

            case Win32.DBT_DEVICEREMOVECOMPLETE:
              {
                // On removal the link is closed and the stored device type is reset to UNKNOWN.
                m_commManager.Disconnect();
                m_commManager.SetCommDeviceType(USBDevice.DeviceType.UNKNOWN);
                break;
              }
          }
        }
      }
      catch (Exception)
      {
      }

      // The status is refreshed after every device-change message, whether or not the message
      // matched a case or threw.
      ShowCommStatus();
    }

    private void OnFileBrowseButton_Click(object sender, EventArgs e)
    {
      if (m_openFileDialog.ShowDialog() == DialogResult.OK)
      {
        String selectedFileName = m_openFileDialog.FileName;
        // The file's reported type decides which box receives the path. The other two boxes are
        // cleared, so DoFlashFipscom's ordered search sends the file just chosen.
        switch (m_commManager.ReportFlashFileType(selectedFileName.Trim()))
        {
          case FlashFileType.UNKNOWN:
              GUIUtil.MessageBoxError("Lightning", "Unable to open selected file.");
            break;

          case FlashFileType.LEGACY_16K:
            m_fileTextBox16.Text = (selectedFileName);
            m_fileTextBox32.Clear();
            m_fileTextBoxCACE.Clear();
            break;

          case FlashFileType.LEGACY_32K:
            m_fileTextBox32.Text = (selectedFileName);
            m_fileTextBox16.Clear();
            m_fileTextBoxCACE.Clear();
            break;
          case FlashFileType.CACE:
              m_fileTextBoxCACE.Text = (selectedFileName);
              m_fileTextBox16.Clear();
              m_fileTextBox32.Clear();
              break;

          // Any reported type other than UNKNOWN and the three handled above lands here.
          default:
              GUIUtil.MessageBoxError("Lightning", "Selected file is not a valid FIPSCOM flash update.");
            break;
        }
      }
    }

    private void OnStartButton_Click(object sender, EventArgs e)
    {
      DoFlashFipscom();
    }
    
    #region Windows Form Designer generated code
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // components owns the two timers created in InitializeComponent.
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.m_networkCardPlugInTimer = new System.Windows.Forms.Timer(this.components);
      this.m_fipscommPanel = new System.Windows.Forms.Panel();
      this.m_fileTextBoxCACE = new System.Windows.Forms.TextBox();
      this.label3 = new System.Windows.Forms.Label();
      this.m_fileTextBox32 = new System.Windows.Forms.TextBox();
      this.label2 = new System.Windows.Forms.Label();
      this.m_startButton = new System.Windows.Forms.Button();
      this.label1 = new System.Windows.Forms.Label();
      this.m_fileBrowseButton = new System.Windows.Forms.Button();
      this.m_fileTextBox16 = new System.Windows.Forms.TextBox();
      this.m_downloadProgressBar = new System.Windows.Forms.ProgressBar();
      this.m_tempMessageTimer = new System.Windows.Forms.Timer(this.components);
      this.m_openFileDialog = new System.Windows.Forms.OpenFileDialog();
      this.m_fipscommPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_networkCardPlugInTimer
      // 
      this.m_networkCardPlugInTimer.Tick += new System.EventHandler(this.OnNetworkCardPlugInTimer_Tick);
      // 
      // m_fipscommPanel
      // 
      this.m_fipscommPanel.Controls.Add(this.m_fileTextBoxCACE);
      this.m_fipscommPanel.Controls.Add(this.label3);
      this.m_fipscommPanel.Controls.Add(this.m_fileTextBox32);
      this.m_fipscommPanel.Controls.Add(this.label2);
      this.m_fipscommPanel.Controls.Add(this.m_startButton);
      this.m_fipscommPanel.Controls.Add(this.label1);
      this.m_fipscommPanel.Controls.Add(this.m_fileBrowseButton);
      this.m_fipscommPanel.Controls.Add(this.m_fileTextBox16);
      this.m_fipscommPanel.Controls.Add(this.m_downloadProgressBar);
      this.m_fipscommPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_fipscommPanel.Location = new System.Drawing.Point(0, 0);
      this.m_fipscommPanel.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.m_fipscommPanel.Name = "m_fipscommPanel";
      this.m_fipscommPanel.Size = new System.Drawing.Size(851, 407);
      this.m_fipscommPanel.TabIndex = 0;
      // 
      // m_fileTextBox32
      // 
      this.m_fileTextBox32.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.m_fileTextBox32.Location = new System.Drawing.Point(83, 64);
      this.m_fileTextBox32.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.m_fileTextBox32.Name = "m_fileTextBox32";
      this.m_fileTextBox32.Size = new System.Drawing.Size(643, 22);
      this.m_fileTextBox32.TabIndex = 86;
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(17, 68);
      this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(63, 17);
      this.label2.TabIndex = 85;
      this.label2.Text = "32K File:";
      // 
      // m_startButton
      // 
      this.m_startButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.m_startButton.Location = new System.Drawing.Point(738, 197);
      this.m_startButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.m_startButton.Name = "m_startButton";
      this.m_startButton.Size = new System.Drawing.Size(100, 28);
      this.m_startButton.TabIndex = 84;
      this.m_startButton.Text = "Start";
      this.m_startButton.UseVisualStyleBackColor = true;
      this.m_startButton.Click += new System.EventHandler(this.OnStartButton_Click);
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(17, 30);
      this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(63, 17);
      this.label1.TabIndex = 81;
      this.label1.Text = "16K File:";
      // 
      // m_fileBrowseButton
      // 
      this.m_fileBrowseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.m_fileBrowseButton.Location = new System.Drawing.Point(738, 62);
      this.m_fileBrowseButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.m_fileBrowseButton.Name = "m_fileBrowseButton";
      this.m_fileBrowseButton.Size = new System.Drawing.Size(100, 28);
      this.m_fileBrowseButton.TabIndex = 83;
      this.m_fileBrowseButton.Text = "Browse";
      this.m_fileBrowseButton.UseVisualStyleBackColor = true;
      this.m_fileBrowseButton.Click += new System.EventHandler(this.OnFileBrowseButton_Click);
      // 
      // m_fileTextBox16
      // 
      this.m_fileTextBox16.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.m_fileTextBox16.Location = new System.Drawing.Point(83, 26);
      this.m_fileTextBox16.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.m_fileTextBox16.Name = "m_fileTextBox16";
      this.m_fileTextBox16.Size = new System.Drawing.Size(643, 22);
      this.m_fileTextBox16.TabIndex = 82;
      // 
      // m_downloadProgressBar
      // 
      this.m_downloadProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.m_downloadProgressBar.Location = new System.Drawing.Point(19, 145);
      this.m_downloadProgressBar.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.m_downloadProgressBar.Name = "m_downloadProgressBar";
      this.m_downloadProgressBar.Size = new System.Drawing.Size(819, 28);
      this.m_downloadProgressBar.TabIndex = 80;
      // 
      // m_tempMessageTimer
      // 
      this.m_tempMessageTimer.Tick += new System.EventHandler(this.OnTempMessageTimer_Tick);
      // 
      // m_openFileDialog
      // 
      this.m_openFileDialog.Filter = "Fipscomm Files(*.bkf;*.hex)|*.bkf;*.hex";
      // 
      // m_fileTextBoxCACE
      // 
      this.m_fileTextBoxCACE.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.m_fileTextBoxCACE.Location = new System.Drawing.Point(83, 106);
      this.m_fileTextBoxCACE.Margin = new System.Windows.Forms.Padding(4);
      this.m_fileTextBoxCACE.Name = "m_fileTextBoxCACE";
      this.m_fileTextBoxCACE.Size = new System.Drawing.Size(643, 22);
      this.m_fileTextBoxCACE.TabIndex = 88;
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(4, 109);
      this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(79, 17);
      this.label3.TabIndex = 87;
      this.label3.Text = "C-ACE File:";
      // 
      // FipscommForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(851, 407);
      this.Controls.Add(this.m_fipscommPanel);
      this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.Name = "FipscommForm";
      this.Text = "FipscommForm";
      this.m_fipscommPanel.ResumeLayout(false);
      this.m_fipscommPanel.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion
  }
}
