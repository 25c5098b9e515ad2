/*
 * Drives a flashing tool for radios attached over USB. The user picks a zip package, and the form
 * lists its top-level .jimage files and reads the required radio type from its radio.info entry.
 * Start verifies the attached device and checks its type, then extracts the package to a folder
 * under the user's application data and flashes each image in ordinal order through the USB device
 * wrapper. m_appState decides which buttons are enabled and how device changes and closing are
 * handled, and m_isStopped is the flag the flash loop polls between files. Long steps call
 * Application.DoEvents so the UI stays responsive on its one thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Lightning.Properties;
using SavannaFlashDLLWrapper;

using CommonMirevel.Communications.MirevelUSB;
using CommonMirevel.GUI;
using Common;
using Common.GUI;

namespace Lightning
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Outcome of the last flash attempt. The numeric value is what GetReturnApplicationCode
        /// returns: NONE gives 0, INPUT_FILES 1 and so on up to INCOMPATIBLE_TARGET at 6.
        /// Reordering the members changes those codes.
        /// </summary>
        public enum Error
        {
            NONE = 0x0,
            INPUT_FILES,
            OUTPUT_FILES,
            RADIO_FLASH_INITIALIZATION,
            RADIO_FLASH_INCOMPLETE,
            FIPSCOM_INCOMPLETE,
            INCOMPATIBLE_TARGET
        }

        /// <summary>
        /// Ready means no verified device. WaitingForStart means a device passed VerifySavanna and
        /// Start may be pressed. Downloading lasts for one flashing run. EnableGUI and the
        /// device-change and closing handlers branch on this value.
        /// </summary>
        private enum AppState
        {
            Ready = 0x0,
            WaitingForStart,
            Downloading
        }

        private enum OutputStyle
        {
            INSTALLER = 0x0,
            FOLDER
        }
        public const string STRING_APP_NAME = "Lightning";

        /// <summary>
        /// Joined with dots into "2.2.7" for the window title and the About box.
        /// </summary>
        public const byte APP_VERSION_MAJOR   = 2;
        public const byte APP_VERSION_MINOR   = 2;
        public const byte APP_VERSION_REVISION = 7;

        /// <summary>
        /// Windows device-change message and event codes; the event code arrives in the message's
        /// WParam.
        /// </summary>
        private const int WM_DEVICECHANGE          = 0x0219;
        private const int DBT_DEVICEARRIVAL        = 0x8000;
        private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

        /// <summary>
        /// A single wrapper is reused across attempts. EnterStateReady closes it and VerifySavanna
        /// reconnects, so after each reset the connection stays open only if the device passed
        /// verification.
        /// </summary>
        private USBDeviceSavannaFlash m_usbDevice;
        /// <summary>
        /// Checked by FlashSavanna before each file. Stop and a confirmed close during a download
        /// set it. SetState clears it when entering Ready or WaitingForStart.
        /// </summary>
        private bool                  m_isStopped;
        private bool m_isExit;
        private AppState              m_appState;
        private string                m_currentFileName;

        /// <summary>
        /// The delegates handed to FlashFileWCB are kept in fields, so they stay referenced for the
        /// form's lifetime and not only for the duration of one call.
        /// </summary>
        private SavannaFlashDLLProxy.ProgressDelegate m_getProgressMaxDelegate;
        private SavannaFlashDLLProxy.ProgressDelegate m_showProgressValueDelegate;

        private string m_applicationPathName;
        private List<string> m_argumentList;

        private const int NUM_DOWNLOAD_TYPES = 3;

        /// <summary>
        /// The seven bytes VerifySavanna expects, in this order, from the device's first block
        /// read; any mismatch rejects the device.
        /// </summary>
        private const int SAVANNA_BOOT_INIT_BYTE_0     =   5;
        private const int SAVANNA_BOOT_INIT_BYTE_1     =   1;
        private const int SAVANNA_BOOT_INIT_BYTE_2     =   5;
        private const int SAVANNA_BOOT_INIT_BYTE_3     =   1;
        private const int SAVANNA_BOOT_INIT_BYTE_4     =  36;
        private const int SAVANNA_BOOT_INIT_BYTE_5     =  48;
        private const int SAVANNA_BOOT_INIT_BYTE_6     =   7;
        private const int SAVANNA_BOOT_INIT_LENGTH_IN_BYTES = 7;

        private const int SAVANNA_BOOT_WRITE_BYTE_0    =    2;
        private const int SAVANNA_BOOT_WRITE_BYTE_1    =    0;
        private const int SAVANNA_BOOT_WRITE_BYTE_2    =    3;
        private const int SAVANNA_BOOT_WRITE_BYTE_3    =  240;
        private const int SAVANNA_BOOT_WRITE_LENGTH_IN_BYTES = 4;

        /// <summary>
        /// Pause after each flashed file before the next one starts.
        /// </summary>
        private const int SAVANNA_DELAY_INTER_FLASH_FILE_IN_MS = 500;

        public const string STRING_ARG_DOWNLOAD        = "download";
        public const string STRING_ARG_FILE            = "file:";
        public const string STRING_ARG_FIPSCOM         = "fc";
        public const string STRING_ARG_SEPARATOR       = ":";
        public const string STRING_ARG_HELP            = "help";
        public const string STRING_ARG_NO_SHOW         = "noshow";

        private const string STRING_CSHARP_RES_COMPILER = "resgen.exe";
        private const string STRING_CSHARP_COMPILER     = "csc.exe";
        private const string STRING_CSHARP_RES_TEXT_EXT = ".resx";
        private const string STRING_CSHARP_RES_BIN_EXT  = ".resources";
        private const string STRING_EXECUTABLE_EXT      = ".exe";
        private const string STRING_FLASH_RESOURCE_FILE_NAME = "FlashImages";
        private const string STRING_BUILD_NAME_RESOURCE_ENTRY_NAME = "ReleaseName";
        private const string STRING_NEOVISION_RESOURCE_ENTRY_NAME  = "NeoVision";
        private const string STRING_TARGET_RESOURCE_ENTRY_NAME  = "Target";

        private const string STRING_APP_TO_CREATE_FOLDER_NAME = "LightningLight";
        private const string STRING_FLASH_DLL_FILE_NAME     = "SavannaFlashDLLWrapper.dll";
        private const string STRING_DRIVERS_FOLDER_NAME     = "Drivers";
        private const string STRING_DRIVERS_MIREVEL_USB_INF_NAME = "MirevelFlashUSB.inf";
        private const string STRING_DRIVERS_AMD64_FOLDER_NAME = "amd64";
        private const string STRING_DRIVERS_IA64_FOLDER_NAME = "ia64";
        private const string STRING_DRIVERS_X86_FOLDER_NAME = "x86";
        private const string STRING_DRIVERS_WDF_COINSTALLER_NAME = "WdfCoInstaller01009.dll";
        private const string STRING_DRIVERS_WINUSB_COINSTALLER_NAME = "winusbcoinstaller2.dll";
        private const string STRING_LOGO_ICON_FILE_NAME = "logo.ico";
        private const string STRING_README_FILE_NAME        = "README.txt";
        private const string STRING_INSTALL_SCRIPT_TEMPLATE_FILE_NAME = "LightningLightInstallScriptTemplate.nsi";
        private const string STRING_INSTALL_SCRIPT_EXT = ".nsi";
        private const string STRING_INSTALL_SCRIPT_COMPILER = @"Tools\makensis.exe";

        private const string APP_STRING_ENTER_APPLICATION_MODE      = "Enter Application Create Mode";
        private const string APP_STRING_EXIT_APPLICATION_MODE       = "Exit Application Create Mode";
        private const string APP_STRING_NON_APPLICATION_MODE_TOOLTIP = "Switch to this mode to create a self-extracting flash application";

        /// <summary>
        /// Set true in Initialize. ShowProgressValue and ShowErrorMessage use it to choose between
        /// updating controls and writing to the console, and IsCommandLineMode reports its inverse.
        /// </summary>
        private bool m_isFormShowing;
        private Error m_appError;
        private FipscommForm m_fipscommForm;
        private VoidDelegate m_deviceSearchUpdateDelegate;
        private VoidDelegate m_deviceSearchEndUpdateDelegate;
        /// <summary>
        /// Filled by RegisterForDeviceNotificationsSavannaFlashNoSearch when the form is first
        /// shown.
        /// </summary>
        private IntPtr m_notificationHandle;

        /// <summary>
        /// InitializeComponent must run first because Initialize reads and changes the
        /// designer-created controls.
        /// </summary>
        public MainForm(List<string> argumentList)
        {
            InitializeComponent();

            m_argumentList = argumentList;

            Initialize();
        }

        public void SetError(Error errorCode)
        {
            m_appError = errorCode;
        }

        public bool IsCommandLineMode()
        {
            return !m_isFormShowing;
        }

        /// <summary>
        /// Returns m_appError as an integer, so RADIO_FLASH_INCOMPLETE gives 4.
        /// </summary>
        public int GetReturnApplicationCode()
        {
            return (int)m_appError;
        }

        public void CloseApplicationConsole()
        {
            GUIUtil.CloseApplicationConsole(true);
        }

        /// <summary>
        /// Device-change notifications go to OnDeviceChange first, and then the base class still
        /// processes every message, so default handling is kept.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message message)
        {
            switch (message.Msg)
            {
                case WM_DEVICECHANGE:
                {
                    OnDeviceChange(message);
                    break;
                }
            }

            base.WndProc(ref message);
        }

        /// <summary>
        /// Resets the session fields. EnableGUIApplicationMode(false) turns Start on, but the
        /// EnableGUI call inside EnterStateReady then sets it from the state, so Start stays
        /// enabled only if a device was verified. The Fipscomm form is created last.
        /// </summary>
        private void Initialize()
        {
            m_usbDevice = new USBDeviceSavannaFlash();
            m_isStopped = false;
            m_isExit    = false;
            m_appState  = AppState.Ready;

            m_getProgressMaxDelegate   = GetProgressMax;
            m_showProgressValueDelegate = ShowProgressValue;

            // Folder of the running executable with a trailing backslash, so a file name can be
            // appended directly.
            m_applicationPathName = Path.GetDirectoryName(Application.ExecutablePath) + @"\";
            m_appError = Error.NONE;

            m_argumentListTimer.Interval = 1 * 1000;

            m_isFormShowing = true;

            EnableGUIApplicationMode(false);
            SetApplicationTitle();

            GUIUtil.SetTabControlHeaderColor(m_mainTabControl);
            EnterStateReady();

            CreateFipscommForm();
        }

        /// <summary>
        /// FipscommForm builds its interface into the tab page passed in. The page is then removed
        /// from the tab control, so it is not shown as a tab.
        /// </summary>
        private void CreateFipscommForm()
        {
            // Cached so that OnDevice_Search and OnDevice_SearchEnd can pass them to Invoke.
            m_deviceSearchUpdateDelegate = DeviceSearchUpdate;
            m_deviceSearchEndUpdateDelegate = DeviceSearchEndUpdate;

            m_fipscommForm = new FipscommForm(m_mainFipscommTabPage, this);

            m_mainTabControl.TabPages.Remove(m_mainFipscommTabPage);
        }

        private void DeviceSearchUpdate()
        {
            DisplayStatus("Searching for supported devices...");
        }

        /// <summary>
        /// Clears the status text and lets the Fipscomm form show its communication state once a
        /// search has finished.
        /// </summary>
        private void DeviceSearchEndUpdate()
        {
            DisplayStatus("");

            m_fipscommForm.ShowCommStatus();
        }

        /// <summary>
        /// SetState(Ready) clears m_isStopped and resets progress, then m_isStopped is set true. If
        /// AttemptDeviceDetect then verifies a device, it moves to WaitingForStart, which clears
        /// m_isStopped again. So after this call m_isStopped is false only when a device was
        /// verified.
        /// </summary>
        private void EnterStateReady()
        {
            SetState(AppState.Ready);
            m_isStopped = true;
            try
            {
                m_usbDevice.Close();
                AttemptDeviceDetect();
                EnableGUI();
            }
            catch (Exception caughtException)
            {
                // A message naming SavannaFlashDLL.dll is treated as a driver problem and shown as
                // a warning with install advice. Any other failure is shown as an error with its
                // own text.
                string errorString = caughtException.Message.ToString();
                if (errorString.Contains("SavannaFlashDLL.dll"))
                {
                    errorString = "It is likely that the MIREVEL USB Flash driver has not been installed.\n" +
                           "The driver must be installed first before proceeding with flashing.";
                    GUIUtil.MessageBoxWarn(STRING_APP_NAME, errorString);
                }
                else
                {
                    GUIUtil.MessageBoxError(STRING_APP_NAME, errorString);
                }
            }
        }

        /// <summary>
        /// On success the state becomes WaitingForStart and the buttons are refreshed; otherwise
        /// the state is left as the caller set it.
        /// </summary>
        private bool AttemptDeviceDetect()
        {
            bool isAttached = false;

            if (VerifySavanna() == true)
            {
                SetState(AppState.WaitingForStart);
                EnableGUI();
                isAttached = true;
            }

            return isAttached;
        }

        /// <summary>
        /// Callback from FlashFileWCB giving the total for the current file. DoEvents lets the bar
        /// repaint and pending clicks such as Stop run during the transfer.
        /// </summary>
        private void GetProgressMax(int max)
        {
            m_downloadProgressBar.Maximum = max;
            Application.DoEvents();
        }

        /// <summary>
        /// Progress callback; it moves the bar only when the form is showing.
        /// </summary>
        private void ShowProgressValue(int value)
        {
            if (m_isFormShowing == true)
            {
                m_downloadProgressBar.Value = value;
                Application.DoEvents();
            }
            else
            {
                int percent = (int)(value * 1.0 / m_downloadProgressBar.Maximum * 100);
            }
        }    

        /// <summary>
        /// Connects, reads one block of the init length and accepts the device only if exactly
        /// seven bytes came back and each one matches its expected constant. After a short read or
        /// any mismatching byte, Close is called before false is returned.
        /// </summary>
        private bool VerifySavanna()
        {
            bool  isVerified = false;

            if (m_usbDevice.Connect() == true)
            {
                byte[] buffer = new byte[SAVANNA_BOOT_INIT_LENGTH_IN_BYTES];
                int length = m_usbDevice.ReadBlock(ref buffer, SAVANNA_BOOT_INIT_LENGTH_IN_BYTES);
                if (length == SAVANNA_BOOT_INIT_LENGTH_IN_BYTES)
                {
                    // Verified
                    isVerified = true;
                }
                else
                {
                    isVerified = false;
                }

                if (isVerified == true)
                {
                    isVerified = buffer[0] == SAVANNA_BOOT_INIT_BYTE_0 && buffer[1] == SAVANNA_BOOT_INIT_BYTE_1 && buffer[2] == SAVANNA_BOOT_INIT_BYTE_2 &&
                                 buffer[3] == SAVANNA_BOOT_INIT_BYTE_3 && buffer[4] == SAVANNA_BOOT_INIT_BYTE_4 && buffer[5] == SAVANNA_BOOT_INIT_BYTE_5 &&
                                 buffer[6] == SAVANNA_BOOT_INIT_BYTE_6;
                    if (!isVerified)
                    {
                        // The logged length is always 7 here, because only full reads reach this
                        // byte check.
                        Console.Error.WriteLine("********** VERIFY SAVANNA UNEXPECTED VALUES " + length + " **********");
                    }
                }

                if (isVerified == false)
                {
                    m_usbDevice.Close();
                }
            }
             return isVerified;
        }

        /// <summary>
        /// Maps the trimmed text of a package's radio.info to the radio type the attached device
        /// must report. The dictionary uses the default case-sensitive comparer, so "portable" does
        /// not match "Portable".
        /// </summary>
        private static readonly Dictionary<string, USBDeviceSavannaFlash.RadioType> TARGET_NAME_LUT = new Dictionary<string, USBDeviceSavannaFlash.RadioType> {
            { "Portable", USBDeviceSavannaFlash.RadioType.PORTABLE },
            { "Mobile", USBDeviceSavannaFlash.RadioType.MOBILE },
            { "Control Head", USBDeviceSavannaFlash.RadioType.CONTROL_HEAD },
            { "Handheld Control Head", USBDeviceSavannaFlash.RadioType.HANDHELD_CONTROL_HEAD },
            { "Portable-G2", USBDeviceSavannaFlash.RadioType.PORTABLE_G2 },
            { "BKR-9000", USBDeviceSavannaFlash.RadioType.BKR_9000 },
            { "BKR-5000", USBDeviceSavannaFlash.RadioType.BKR_5000 },
            { "EKL-600", USBDeviceSavannaFlash.RadioType.EKL_600 },
        };

        /// <summary>
        /// FlashInit reports success with the value 1; any other value fails the run.
        /// </summary>
        private bool InitSavannaFlashing()
        {
            return m_usbDevice.FlashInit() == 1;
        }

        /// <summary>
        /// Extracted .jimage paths in ordinal order. ExtractZipFile sets them, and FlashSavanna
        /// indexes them in step with m_subFiles.
        /// </summary>
        private string[] pathsToFiles;
        private bool updatingSubFolder = false;
        /// <summary>
        /// Required radio type of the selected package. It keeps its previous value, PORTABLE at
        /// start, when a package has no radio.info.
        /// </summary>
        USBDeviceSavannaFlash.RadioType m_targetRadioType = USBDeviceSavannaFlash.RadioType.PORTABLE;
        string m_zipPath = "";
        /// <summary>
        /// Base64 SHA-256 of the package taken when it was selected. ExtractZipFile compares it
        /// again to detect a change on disk.
        /// </summary>
        string m_selectedZipHash = "";
        /// <summary>
        /// Extraction folder, set by ExtractZipFile and removed by DeleteExtractedFiles; it is null
        /// until the first extraction.
        /// </summary>
        DirectoryInfo imagesDirInfo = null;

        /// <summary>
        /// Runs one flash attempt. It enters Downloading, checks the device type, initialises flash
        /// mode, extracts the package and flashes each listed image, then resets the radio and
        /// returns to the ready state whatever happened. If no error was recorded, success requires
        /// every listed file to have flashed, so a stop, a failed file or a missing file becomes
        /// RADIO_FLASH_INCOMPLETE. For example, with 3 files and Stop pressed during the first,
        /// numberDownloaded ends at 1 and the run fails.
        /// </summary>
        private bool FlashSavanna()
        {
            m_appError = Error.NONE;

            SetState(AppState.Downloading);
            EnableGUI();

            bool  isSuccess = false;
            int numberDownloaded = 0;

            if (IsTargetOK()) {
                // Initialisation must succeed before extraction is tried; the && skips
                // ExtractZipFile when it fails.
                isSuccess = InitSavannaFlashing();
                isSuccess = isSuccess && ExtractZipFile();
                if (isSuccess) {
                    Application.DoEvents();
                    if (m_subFiles.Items.Count > 0) {
                        // The loop walks every index even after a stop or a failure, but each step
                        // checks m_isStopped and isSuccess first, so nothing more is flashed. Item
                        // i is flashed from pathsToFiles[i].
                        for (int i = 0; i < m_subFiles.Items.Count; i++) {
                            m_currentFileName = pathsToFiles[i];
                            if (m_isStopped == false && isSuccess == true) {
                                // A path that no longer exists is logged and skipped, which leaves
                                // numberDownloaded short of the list count.
                                if (File.Exists(m_currentFileName) == true) {
                                    m_currentDownloadLabel.Text = "Currently downloading:  " + Path.GetFileName(m_currentFileName);
                                    ShowProgressValue(0);
                                    // FlashFileWCB blocks while it calls back with the maximum and
                                    // progress values; a result above zero counts as success.
                                    isSuccess = m_usbDevice.FlashFileWCB(m_currentFileName, m_getProgressMaxDelegate, m_showProgressValueDelegate) > 0;
                                    if (isSuccess) {
                                        numberDownloaded++;
                                    }
                                    LogEvent("File [" + Path.GetFileName(m_currentFileName) + "] was " + (isSuccess ? "successfully" : "UNSUCCESSFULLY") + " flashed.");
                                    Thread.Sleep(SAVANNA_DELAY_INTER_FLASH_FILE_IN_MS);
                                }
                                else if (m_currentFileName.Length > 0) {
                                    LogEvent("File [" + Path.GetFileName(m_currentFileName) + "] does not exist.");
                                }
                            }
                        }
                        LogEvent("-----------------------------------------");
                    }
                    else {
                        // Reached when the list is empty after ExtractZipFile rebuilt it from the
                        // package.
                        DialogResult result = MessageBox.Show("Please select a file before trying to flash your radio.", "ERROR", MessageBoxButtons.OK);
                        LogEvent("No files selected for flash. Try again.");
                        m_appError = Error.INPUT_FILES;
                    }
                }
                else {
                    LogEvent("Unable to initialize flash mode.");
                    LogEvent("-----------------------------------------");
                    m_appError = Error.RADIO_FLASH_INITIALIZATION;
                }
                // Delete extracted zip files that were just flashed
                DeleteExtractedFiles();

            }
            else
            {
                // A type mismatch is reported here, because ShowErrorMessage has no case for
                // INCOMPATIBLE_TARGET.
                GUIUtil.MessageBoxError(STRING_APP_NAME, "The attached radio/device is not a " + m_targetTextBox.Text + ".");
                m_appError = Error.INCOMPATIBLE_TARGET;
                isSuccess = false;
            }
            // The radio is reset on every path, including a rejected target, before the form
            // returns to the ready state.
            if (m_usbDevice.Reset() == false)
            {
                LogEvent("Unable to reset radio.");
                LogEvent("-----------------------------------------");
            }
            // Re-detects the device, so the state ends as WaitingForStart only if a device
            // verifies at this point.
            EnterStateReady();

            if (m_appError == Error.NONE)
            {
                if (numberDownloaded == m_subFiles.Items.Count)
                {
                    isSuccess = true;
                }
                else
                {
                    m_appError = Error.RADIO_FLASH_INCOMPLETE;
                    isSuccess = false;
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// Ready and WaitingForStart share the same text, and both clear m_isStopped and reset
        /// progress; Downloading only changes the text. DoEvents repaints the label before blocking
        /// work such as the flash loop goes on running on the UI thread.
        /// </summary>
        private void SetState(AppState appState)
        {
            string appString = "Status:  ";

            m_appState = appState;
            switch (m_appState)
            {
                case AppState.Ready:
                case AppState.WaitingForStart:
                {
                    appString += "Ready";

                    m_isStopped = false;
                    m_downloadProgressBar.Minimum = 0;
                    m_downloadProgressBar.Value   = 0;
                    m_currentDownloadLabel.Text   = "Currently downloading:  None";
                    break;
                }

                case AppState.Downloading:
                {
                    appString += "Downloading...";
                    break;
                }
            }

            m_statusLabel.Text = appString;
            Application.DoEvents();
        }

        /// <summary>
        /// Appends a line and scrolls so the newest entry stays visible.
        /// </summary>
        private void LogEvent(string eventString)
        {
            m_eventLogListBox.Items.Add(eventString);
            m_eventLogListBox.TopIndex = m_eventLogListBox.Items.Count - 1;
            Application.DoEvents();
        }

        private void LogToFile(string filename, string content)
        {
            File.WriteAllText(filename, content);
        }

        /// <summary>
        /// The decision text follows the fixed sentence directly: "Close application" gives "Flash
        /// Update is in progress.Close application ?".
        /// </summary>
        private DialogResult PromptOnStop(string decisionString)
        {
            DialogResult result = GUIUtil.MessageBoxDecide(STRING_APP_NAME, @"Flash Update is in progress." + decisionString + " ?");
            return result;
        }

        /// <summary>
        /// Stop is usable only while Downloading and Start only while WaitingForStart. The Stop
        /// caption is restored after OnStopButton_Click changed it to Pending.
        /// </summary>
        private void EnableGUI()
        {
            m_stopButton.Enabled          = m_appState == AppState.Downloading;
            m_stopButton.Text             = "Stop";
            m_startButton.Enabled         = m_appState == AppState.WaitingForStart;
        }

        /// <summary>
        /// With false, Start is turned on and Stop off, and the download label and bar stay
        /// enabled. EnableGUI later sets the buttons again from the state.
        /// </summary>
        private void EnableGUIApplicationMode(bool isEnabled)
        {
            if (isEnabled == false)
            {
                m_startButton.Enabled    = true;
                m_stopButton.Enabled     = false;
            }

            m_currentDownloadLabel.Enabled     = !isEnabled;
            m_downloadProgressBar.Enabled     = !isEnabled;
        }

        /// <summary>
        /// Produces "Flash Update - Lightning 2.2.7", which replaces the title set in the designer.
        /// </summary>
        private void SetApplicationTitle()
        {
            Text = "Flash Update - Lightning";
            Text += " ";
            Text += APP_VERSION_MAJOR + "." + APP_VERSION_MINOR + "." + APP_VERSION_REVISION;
        }

        /// <summary>
        /// Starts the executable without the shell so its standard output can be redirected. Lines
        /// arrive asynchronously through ProcessOutputHandler after BeginOutputReadLine, and with
        /// wait set to true the call blocks until the process exits.
        /// </summary>
        private void RunProcess(string exeName, string argumentString, bool wait)
        {
            Process process = new Process();
            process.StartInfo.FileName               = exeName;
            process.StartInfo.Arguments              = argumentString;
            process.StartInfo.UseShellExecute        = false;
            process.StartInfo.RedirectStandardOutput = true;
            process.OutputDataReceived              += ProcessOutputHandler;

            process.Start();
            process.BeginOutputReadLine();

            if (wait == true)
            {
                process.WaitForExit();
            }
        }

        private StringBuilder stdout = new StringBuilder();
        /// <summary>
        /// Raised on a separate thread for each output line. Null or empty lines, including the
        /// null that marks the end of output, are skipped, and every other line is appended after a
        /// newline.
        /// </summary>
        private void ProcessOutputHandler(object sendingProcess, DataReceivedEventArgs outLine)
        {
            if (!String.IsNullOrEmpty(outLine.Data))
            {
                stdout.Append(Environment.NewLine + outLine.Data);
            }
        }

        /// <summary>
        /// Wraps a path in double quotes so spaces survive as one command-line argument; C:\My
        /// Files becomes "C:\My Files".
        /// </summary>
        private string CloseSpaces(string pathName)
        {
            return "\"" + pathName + "\"";
        }

        private bool CheckInputFiles()
        {
            return m_subFiles.Items.Count > 0;
        }

        /// <summary>
        /// Refuses to start when the list is empty. Otherwise it shows the green success banner or,
        /// depending on m_appError, an error message.
        /// </summary>
        private void DoFlashRadio()
        {
            m_appError = Error.NONE;

            if (CheckInputFiles() == true)
            {
                bool flashRadioSuccess = FlashSavanna();
                if (flashRadioSuccess == true)
                {
                    SuccessFlashPopup();
                }
                else
                {
                    ShowErrorMessage();
                }
            }
            else
            {
                m_appError = Error.INPUT_FILES;
                ShowErrorMessage();
            }
        }

        /// <summary>
        /// Only the four listed errors produce text; NONE, FIPSCOM_INCOMPLETE and
        /// INCOMPATIBLE_TARGET show nothing here. The text goes to a message box when the form is
        /// showing and to the console otherwise.
        /// </summary>
        private void ShowErrorMessage()
        {
            bool showError = true;
            string errorString = "";

            switch (m_appError)
            {
                case Error.INPUT_FILES:
                {
                    errorString = "Please select at least one file to flash.";
                    break;
                }

                case Error.OUTPUT_FILES:
                {
                    errorString = "Specify a file name for the application to be created.";
                    break;
                }

                case Error.RADIO_FLASH_INITIALIZATION:
                {
                    errorString = "Unable to initialize flash mode.";
                    break;
                }

                case Error.RADIO_FLASH_INCOMPLETE:
                {
                    errorString = "One or more files could not be flashed successfully.";
                    break;
                }

                default:
                {
                    showError = false;
                    break;
                }
            }

            if (showError == true)
            {
                if (m_isFormShowing == true)
                {
                    GUIUtil.MessageBoxError(STRING_APP_NAME, errorString);
                }
                else
                {
                    Console.WriteLine(errorString);
                }
            }
        }

        /// <summary>
        /// Shows the SUCCESS banner and hides it after 3 seconds, using a one-shot timer that stops
        /// itself on its first tick.
        /// </summary>
        private void SuccessFlashPopup()
        {
            m_successTextBox.Visible = true;

            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
            t.Interval = 3000;
            t.Tick += (o, e) => {
                t.Stop();
                m_successTextBox.Visible = false;
                return;
            };
            t.Start();
        }

        public void DisplayStatus(string statusString)
        {
            m_appToolStripStatusLabel.Text = statusString;
        }

        public void ShowCommStatus(bool isDeviceFound)
        {
        }

        /// <summary>
        /// Registration needs the window handle, which exists by the time the form is shown. The
        /// returned notification handle is kept in m_notificationHandle.
        /// </summary>
        private void OnMainForm_Shown(object sender, EventArgs e)
        {
            // Register main window to receive notifications for USB Savanna Flashing Device(s).
            m_usbDevice.RegisterForDeviceNotificationsSavannaFlashNoSearch(Handle, ref m_notificationHandle);
        }

        /// <summary>
        /// While downloading, closing goes ahead only if the user answers Yes, and m_isStopped then
        /// makes the flash loop skip the remaining files. In WaitingForStart the radio is reset
        /// before closing.
        /// </summary>
        private void OnMainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            switch (m_appState)
            {
                case AppState.Downloading:
                {
                    e.Cancel = PromptOnStop("Close application") != DialogResult.Yes;
                    m_isStopped = !e.Cancel;
                    m_isExit    = m_isStopped;
                    break;
                }

                case AppState.WaitingForStart:
                {
                    m_usbDevice.Reset();

                    m_isStopped = true;
                    m_isExit    = true;
                    break;
                }

                default:
                {
                    m_isStopped = true;
                    m_isExit    = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Only raises the flag. FlashSavanna sees it before the next file, so the current transfer
        /// runs to its end. The button shows Pending until EnableGUI restores it.
        /// </summary>
        private void OnStopButton_Click(object sender, EventArgs e)
        {
            m_isStopped                   = true;
            m_stopButton.Enabled          = false;
            m_stopButton.Text             = "Pending";
            Application.DoEvents();
        }

        /// <summary>
        /// Opens the dialog at the folder stored in the DefaultFilePath setting. Putting the chosen
        /// path into the text box raises TextChanged, which reloads the file list. The folder of
        /// the file name is saved back to the setting when it differs, and any exception is written
        /// to the error console.
        /// </summary>
        private void OnBrowseButton_Click(object sender, EventArgs e)
        {
            try
            {
                string defaultBrowserDir = Lightning.Properties.Settings.Default["DefaultFilePath"].ToString();
                m_openFileDialog.InitialDirectory = defaultBrowserDir;
                if (m_openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    if (m_file1BrowseButton == sender)
                    {
                        m_file1TextBox.Text = m_openFileDialog.FileName;
                        m_file1TextBox.SelectionStart = m_file1TextBox.Text.Length;
                        m_file1TextBox.Focus();
                    }
                }
                if (Path.GetDirectoryName(m_openFileDialog.FileName) != defaultBrowserDir)
                {
                    Settings.Default["DefaultFilePath"] = Path.GetDirectoryName(m_openFileDialog.FileName);
                    Settings.Default.Save();
                }
            }
            catch (Exception owlException)
            {
                Console.Error.WriteLine(owlException);
            }
        }

        /// <summary>
        /// Handles arrival and removal of the flashing device. An arrival matters only in Ready,
        /// where EnterStateReady tries to verify it; in the other states it is only logged. A
        /// removal in any state returns to Ready through EnterStateReady. Exceptions are discarded
        /// so message processing continues.
        /// </summary>
        private void DoOnDeviceChange(System.Windows.Forms.Message message)
        {
            try
            {
                if (USBDevice.IsDeviceInterface(message) == true)
                {
                    USBDevice.DeviceType deviceType = USBDevice.GetDeviceType(message);

                    // WParam carries the event code, compared with DBT_DEVICEARRIVAL and
                    // DBT_DEVICEREMOVECOMPLETE.
                    int eventType = message.WParam.ToInt32();
                    switch (eventType)
                    {
                        case DBT_DEVICEARRIVAL:
                        {
                            if (deviceType == USBDevice.DeviceType.SAVANNA_FLASH)
                            {
                                switch (m_appState)
                                {
                                    case AppState.Ready:
                                    {
                                        ShowCommStatus(true);
                                        EnterStateReady();
                                        break;
                                    }

                                    case AppState.WaitingForStart:
                                    case AppState.Downloading:
                                    {
                                        Console.Error.WriteLine("Device arrived in state " + m_appState.ToString());
                                        break;
                                    }

                                    default:
                                    {
                                        Console.Error.WriteLine("Unknown state %d" + m_appState.ToString());
                                        break;
                                    }
                                }
                            }
                            break;
                        }

                        case DBT_DEVICEREMOVECOMPLETE:
                        {
                            if (deviceType == USBDevice.DeviceType.SAVANNA_FLASH)
                            {
                                switch (m_appState)
                                {
                                    case AppState.Ready:
                                    case AppState.WaitingForStart:
                                    case AppState.Downloading:
                                    {
                                        EnterStateReady();
                                        break;
                                    }

                                    default:
                                    {
                                        Console.Error.WriteLine("Unknown state " + m_appState.ToString());
                                        break;
                                    }
                                }
                            }
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Routes by device type: SAVANNA goes to the Fipscomm form and SAVANNA_FLASH to
        /// DoOnDeviceChange, and any other device is ignored.
        /// </summary>
        internal void OnDeviceChange(System.Windows.Forms.Message message)
        {
            try
            {
                if (USBDevice.IsDeviceInterface(message) == true)
                {
                    USBDevice.DeviceType deviceType = USBDevice.GetDeviceType(message);
                    switch (deviceType)
                    {
                        case USBDevice.DeviceType.SAVANNA:
                        {
                            m_fipscommForm.OnDeviceChange(message);
                            break;
                        }

                        case USBDevice.DeviceType.SAVANNA_FLASH:
                        {
                            DoOnDeviceChange(message);
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Clears only the displayed log, from the event log's context menu.
        /// </summary>
        private void OnEventLogClearToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_eventLogListBox.Items.Clear();
        }

        private void OnStartButtonClick(object sender, EventArgs e)
        {
            DoFlashRadio();
        }

        private void OnHelpAboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutBox about = new AboutBox(STRING_APP_NAME, APP_VERSION_MAJOR + "." + APP_VERSION_MINOR + "." + APP_VERSION_REVISION, "Copyright 2023 ValsaNex");
            about.ShowDialog();
        }

        /// <summary>
        /// Turns the timer off at its first tick, so each enable yields one tick after the
        /// one-second interval.
        /// </summary>
        private void OnArgumentListTimer_Tick(object sender, EventArgs e)
        {
            m_argumentListTimer.Enabled = false;
        }

        private void OnHelpPlacingTheRadioInFlashModeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Do the following to place radio in flash mode:\n\n" +
                            "1.  Ensure that the radio is turned off.\n" +
                            "2.  Attach the radio to the computer via the USB cable.\n" +
                            "3.  While pressing the PTT button, power up the radio.\n\n" +
                            "The " + STRING_README_FILE_NAME + " file includes details regarding driver installation.", "Placing the Radio in Flash Mode");
        }

        /// <summary>
        /// Invoke runs the cached delegate on the thread that owns the form and waits for it, so
        /// the status text can be set when the search event is raised on another thread.
        /// </summary>
        public void OnDevice_Search(object commManager, EventArgs e)
        {
            Invoke(m_deviceSearchUpdateDelegate);
        }

        public void OnDevice_SearchEnd(object commManager, EventArgs e)
        {
            Invoke(m_deviceSearchEndUpdateDelegate);
        }

        private void MainForm_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Every edit of the text box, even one typed character, reloads and re-hashes the package;
        /// a partly typed path shows the does-not-exist error.
        /// </summary>
        private void m_file1TextBox_TextChanged(object sender, EventArgs e)
        {
            UpdateFilesFromSelection();
        }

        /// <summary>
        /// Rebuilds the file list and the target from the package named in the text box. The list
        /// is cleared first and items are added only after the whole archive has been read, so a
        /// missing file, an unreadable archive or an unknown radio name leaves it empty. The hash
        /// is taken before reading, for the later comparison in ExtractZipFile.
        /// </summary>
        private void UpdateFilesFromSelection()
        {
            try
            {
                m_subFiles.Items.Clear();
                // Trimmed so that surrounding spaces from typing or pasting do not make
                // File.Exists fail.
                m_zipPath = m_file1TextBox.Text.Trim();
                if (!File.Exists(m_zipPath))
                {
                    GUIUtil.MessageBoxError(STRING_APP_NAME, m_zipPath + " does not exist");
                    return;
                }
                List<string> jimages = new List<string>();
                m_selectedZipHash = SHA256CheckSum(m_zipPath);
                using (ZipArchive archive = ZipFile.OpenRead(m_zipPath))
                {
                    foreach (var entry in archive.Entries)
                    {
                        // Name equals FullName only for entries without a folder part, so files
                        // inside folders are ignored.
                        if (string.Equals(entry.FullName, entry.Name))
                        {
                            // Exterior Entry
                            if (entry.FullName.EndsWith(".jimage"))
                            {
                                jimages.Add(entry.FullName);
                            }
                            else if (entry.Name == "radio.info")
                            {
                                using (Stream radioInfoStream = entry.Open())
                                using (StreamReader reader = new StreamReader(radioInfoStream))
                                {
                                    string radio_name = reader.ReadToEnd().Trim();
                                    try
                                    {
                                        // The indexer throws KeyNotFoundException for an unknown
                                        // name, which the catch below turns into an error message.
                                        m_targetRadioType = TARGET_NAME_LUT[radio_name];
                                        m_targetTextBox.Text = radio_name;
                                    }
                                    catch
                                    {
                                        GUIUtil.MessageBoxError(STRING_APP_NAME, radio_name + " is not recoginized as a valid Radio Type");
                                        return;
                                    }
                                }
                            }

                        }
                    }
                }
                // The display order is also the flash order, because FlashSavanna flashes item i
                // from pathsToFiles[i], which ExtractZipFile sorts the same way.
                jimages.Sort(StringComparer.Ordinal);
                for (int i = 0; i < jimages.Count; i++)
                {
                    var fileName = jimages[i];
                    m_subFiles.Items.Add(fileName);
                }

            }
            catch (Exception e)
            {
                GUIUtil.MessageBoxError(STRING_APP_NAME, m_zipPath + " could not be read: " + e.Message);
            }
        }

        /// <summary>
        /// A POSSIBLE_LEGACY device is accepted for any package, PORTABLE and PORTABLE_G2 accept
        /// each other, and every other target needs an exact match. For example, a PORTABLE_G2
        /// package on a PORTABLE radio passes, but a MOBILE package on a CONTROL_HEAD radio fails.
        /// </summary>
        private bool IsTargetOK()
        {
            bool targetOK;
            USBDeviceSavannaFlash.RadioType radioType = m_usbDevice.GetRadioType();

            if( radioType == USBDeviceSavannaFlash.RadioType.POSSIBLE_LEGACY )
            {
                targetOK = true;
            }else if( m_targetRadioType == USBDeviceSavannaFlash.RadioType.PORTABLE || m_targetRadioType == USBDeviceSavannaFlash.RadioType.PORTABLE_G2)
            {
                targetOK = ( ( radioType == USBDeviceSavannaFlash.RadioType.PORTABLE ) || ( radioType == USBDeviceSavannaFlash.RadioType.PORTABLE_G2 ) );
            }
            else
            {
                targetOK = ( radioType == m_targetRadioType );
            }

            return targetOK;
        }

        /// <summary>
        /// Hashes the whole file and returns the 32-byte digest as a 44-character Base64 string.
        /// </summary>
        public string SHA256CheckSum(string filePath)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                using (FileStream fileStream = File.OpenRead(filePath))
                    return Convert.ToBase64String(sha256.ComputeHash(fileStream));
            }
        }

        /// <summary>
        /// Returns false if the package has vanished, if the user declines after a hash change, or
        /// if the reloaded package targets another radio. Otherwise it empties the extraction
        /// folder, unpacks the whole archive and collects the top-level .jimage paths.
        /// </summary>
        private bool ExtractZipFile() {
            if (!File.Exists(m_zipPath))
            {
                GUIUtil.MessageBoxError(STRING_APP_NAME, m_zipPath + " does not exist");
                return false;
            }
            string file_hash = SHA256CheckSum(m_zipPath);
            // The Base64 strings compare exactly, so any changed byte in the zip gives a different
            // hash and the prompt.
            if (!string.Equals(file_hash, m_selectedZipHash))
            {
                DialogResult result = MessageBox.Show("Zip file has changed on disk since selected, \n\n Would you like to continue?", "WARNING", MessageBoxButtons.YesNo);
                if (result == DialogResult.No)
                {
                    return false;
                }
            }
            // Update selection and hash
            UpdateFilesFromSelection();
            // Stores the hash taken before the reload as the new reference for the next run.
            m_selectedZipHash = file_hash;
            // The changed package may be for another radio, so the target is checked again.
            if (!IsTargetOK())
            {
                GUIUtil.MessageBoxError(STRING_APP_NAME, "The attached radio/device is not a " + m_targetTextBox.Text + ".");
                return false;
            }

            // Unzip and grab jimages
            using (ZipArchive archive = ZipFile.OpenRead(m_zipPath))
            {
                // Extract Contents

                String parentDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                // Extraction goes to a BK_images folder under the user's roaming application data;
                // CreateDirectory returns the existing folder if it is already there.
                imagesDirInfo = Directory.CreateDirectory(Path.Combine(parentDir, "BK_images"));
                // Delete Current Directory and Contents, also those an earlier run left behind
                DeleteExtractedFiles();

                Console.WriteLine(Path.Combine(parentDir, "BK_images"));
                imagesDirInfo.Refresh();
                // ExtractToDirectory creates the folder again after the delete above and throws if
                // a file it writes already exists; the delete keeps the folder empty beforehand.
                archive.ExtractToDirectory(imagesDirInfo.FullName);
                imagesDirInfo.Refresh();
                // Sort the paths to files in the same order as the selection list box
                pathsToFiles = Directory.GetFiles(imagesDirInfo.FullName, "*.jimage", SearchOption.TopDirectoryOnly);
                Array.Sort(pathsToFiles, StringComparer.Ordinal);

                Console.WriteLine(pathsToFiles);
            }
            return true;
        }

        /// <summary>
        /// Removes the extraction folder and everything in it. It does nothing before the first
        /// extraction or when the folder is already gone.
        /// </summary>
        private void DeleteExtractedFiles()
        {
            if(imagesDirInfo != null)
            {
                imagesDirInfo.Refresh();
                if (imagesDirInfo.Exists)
                {
                    imagesDirInfo.Delete(true);
                    imagesDirInfo.Refresh();
                }
            }

        }

        private void label1_Click(object sender, EventArgs e)
        {

        }

        private void tabPage1_Click(object sender, EventArgs e)
        {

        }
}
}
