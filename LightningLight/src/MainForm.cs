using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using System.Linq;

using Common.GUI;
using CommonMirevel.Communications.MirevelUSB;
using Microsoft.Win32;

using SavannaFlashDLLWrapper;

namespace LightningLight
{
public partial class MainForm : Form
{
public const string STRING_APP_NAME = "Lightning Light";
public const byte APP_VERSION_MAJOR = 2;
public const byte APP_VERSION_MINOR = 2;
public const byte APP_VERSION_REVISION = 6;

/// <summary>
/// Number of download types is 5.
/// </summary>
private const int NUM_DOWNLOAD_TYPES = 5;

/// <summary>
/// Savanna boot packet bytes.
/// </summary>
private const int SAVANNA_BOOT_INIT_BYTE_0 = 0x05;
private const int SAVANNA_BOOT_INIT_BYTE_1 = 0x01;
private const int SAVANNA_BOOT_INIT_BYTE_2 = 0x05;
private const int SAVANNA_BOOT_INIT_BYTE_3 = 0x01;
private const int SAVANNA_BOOT_INIT_BYTE_4 = 0x24;
private const int SAVANNA_BOOT_INIT_BYTE_5 = 0x30;
private const int SAVANNA_BOOT_INIT_BYTE_6 = 0x07;

/// <summary>
/// Savanna boot packet length.
/// </summary>
private const int SAVANNA_BOOT_INIT_LENGTH_IN_BYTES = 7;

/// <summary>
/// Savanna write packet bytes.
/// </summary>
private const int SAVANNA_BOOT_WRITE_BYTE_0 = 0x02;
private const int SAVANNA_BOOT_WRITE_BYTE_1 = 0x00;
private const int SAVANNA_BOOT_WRITE_BYTE_2 = 0x03;
private const int SAVANNA_BOOT_WRITE_BYTE_3 = 0xF0;

/// <summary>
/// Savanna write packet length.
/// </summary>
private const int SAVANNA_BOOT_WRITE_LENGTH_IN_BYTES = 4;

/// <summary>
/// Savanna delay between flashing files in milliseconds.
/// </summary>
private const int SAVANNA_DELAY_INTER_FLASH_FILE_IN_MS = 500;

/// <summary>
/// Windows device change message and its event codes.
/// </summary>
private const int WM_DEVICECHANGE = 0x0219;
private const int DBT_DEVICEARRIVAL = 0x8000;
private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

// Don't change this unless if the base tool argument has changed.
public const string STRING_ARG_DOWNLOAD = "download";
// Don't change this unless if the base tool argument has changed.
public const string STRING_ARG_HELP = "help";

private const string APP_STRING_RAW_EXT = ".raw";
private const string APP_STRING_JIMAGE_EXT = ".jimage";
private const string APP_STRING_CSHARP_RES_BIN_EXT = ".resources";

private const string RESOURCE_RELEASE_NAME_ENTRY = "ReleaseName";
private const string RESOURCE_NEOVISION_ENTRY = "NeoVision";
private const string RESOURCE_TARGET_ENTRY = "Target";

private const string APP_STRING_NEOVISION_LABEL_PREFIX = "Editor version associated with this build: ";

/// <summary>
/// Ready means no verified radio. WaitingForStart means a radio passed VerifySavanna and Start is
/// enabled. Downloading means FlashSavanna is writing.
/// </summary>
private enum AppState
{
    Ready = 0,
    WaitingForStart = 1,
    Downloading = 2
}

/// <summary>
/// Main error code for the application.
/// Exit codes will default to unknown if not overwritten.
/// </summary>
private enum Error
{
    NONE = 0,
    FLASH_INITIALIZATION = 1,
    FLASH_INCOMPLETE = 2,
    INCOMPATIBLE_TARGET = 3
}

private CommonMirevel.Communications.MirevelUSB.USBDeviceSavannaFlash m_usbDevice;

private bool m_isStopped;
private bool m_isExit;

private AppState m_appState;

/// <summary>
/// Kept in fields so the same delegate instances are passed to every FlashFileWCB call.
/// </summary>
private SavannaFlashDLLWrapper.SavannaFlashDLLProxy.ProgressDelegate m_getProgressMaxDelegate;
private SavannaFlashDLLWrapper.SavannaFlashDLLProxy.ProgressDelegate m_showProgressValueDelegate;

private IntPtr m_notificationHandle;

private List<string> m_argumentList;

/// <summary>
/// Returned as the process exit code by GetReturnApplicationCode. FlashSavanna resets it to NONE at
/// the start of each run.
/// </summary>
private MainForm.Error m_appError;

private string m_providedBuildName;

/// <summary>
/// Cleared by every FlashSavanna call. It is set again when auto-write is unchecked or a flash
/// finishes without it, so the next flash needs a click.
/// </summary>
private bool m_firstTimeFlashing = true;

// Flash radio type LUT
// Maps the radio type string in a build's resource name
// to that radio's enumeration for use with the auto-write and legacy radios checkboxes
private static readonly Dictionary<string, USBDeviceSavannaFlash.RadioType> TARGET_NAME_LUT = new Dictionary<string, USBDeviceSavannaFlash.RadioType> 
{ 
    {"Portable", USBDeviceSavannaFlash.RadioType.PORTABLE}, 
    {"Mobile", USBDeviceSavannaFlash.RadioType.MOBILE}, 
    { "Control Head", USBDeviceSavannaFlash.RadioType.CONTROL_HEAD}, 
    { "Handheld Control Head", USBDeviceSavannaFlash.RadioType.HANDHELD_CONTROL_HEAD },
    { "Portable-G2", USBDeviceSavannaFlash.RadioType.PORTABLE_G2}, 
    {"BKR-9000", USBDeviceSavannaFlash.RadioType.BKR_9000},
    {"BKR-5000", USBDeviceSavannaFlash.RadioType.BKR_5000},
    {"EKL-600", USBDeviceSavannaFlash.RadioType.EKL_600}
};

private USBDeviceSavannaFlash.RadioType m_targetRadioType;

private List<Package_Entry> currPackages;
private List<Package_Entry> originalPackages;
private Package_Entry[] packagesArr = null;

private bool packageChanged = false;


//FLags for the auto-write checkbox
private bool flashingRadio = false;
/// <summary>
/// Fixed once at startup by checkAutoWrite.
/// </summary>
private bool autoWriteBetweenDevices;
private bool flashingLegacyG2s = false;

public MainForm(List<string> argumentList)
{
    // REQUIRED for Windows Form Designer support
    this.InitializeComponent();

    m_argumentList = argumentList;

    this.Initialize();
    this.StartArgumentListProcessing();

    // Enables/disables the checkbox depending if it's possible to flash immediately after one another else could cause issues
    autoWriteBetweenDevices = checkAutoWrite();
    m_autoWriteCheckbox.Enabled = autoWriteBetweenDevices;

}

private void ProcessArgumentList()
{
    // help takes precedence over download when both are given.
    if (m_argumentList.IndexOf(STRING_ARG_HELP) != -1)
    {
        this.ShowApplicationConsole();
        System.Console.WriteLine();
        System.Console.WriteLine("\t" + "LightningExeName [" + STRING_ARG_HELP + "]");
        System.Console.WriteLine("\t" + "                 [" + STRING_ARG_DOWNLOAD + "]");
        System.Console.WriteLine();
        System.Console.WriteLine(STRING_ARG_DOWNLOAD + ":  Download the file(s) embedded in the exe");
        System.Console.WriteLine(STRING_ARG_HELP + ":      Show this help message");
        System.Console.WriteLine();
        System.Console.WriteLine("Press any key to continue...");
        System.Console.ReadLine();
        this.CloseApplicationConsole();
    }
    else if (m_argumentList.IndexOf(STRING_ARG_DOWNLOAD) != -1)
    {
        // The download argument waits, pumping messages, until a radio is verified or the form
        // starts closing.
        while ((m_isExit != true) && (m_appState != AppState.WaitingForStart))
            Application.DoEvents();

        this.FlashSavanna();

        // Close is skipped when a close is already under way.
        if (m_isExit != true)
            this.Close();
    }
}

public int GetReturnApplicationCode()
{
    return (int)m_appError;
}

private void ShowApplicationConsole()
{
    String consoleTitle = "Lightning Light " +
                          APP_VERSION_MAJOR + "." +
                          APP_VERSION_MINOR + "." +
                          APP_VERSION_REVISION;

    if (m_providedBuildName != "")
    {
        consoleTitle += " (" + m_providedBuildName + ")";
    }

    consoleTitle += " Console";

    GUIUtil.ShowApplicationConsole(consoleTitle);
}

private void CloseApplicationConsole()
{   
    GUIUtil.CloseApplicationConsole(true);
}

private void StartArgumentListProcessing()
{
    // Arguments are handled from the timer tick so the form's message loop is already running. The
    // tick disables the timer, so this happens once.
    m_argumentListTimer.Enabled = true;
}

protected override void WndProc(ref Message message)
{
    switch (message.Msg)
    {
        // Detect if a USB device has been attached to the system.
        case WM_DEVICECHANGE:
            this.OnDeviceChange(message);
            break;
    }

    // Pass message to base handler.
    base.WndProc(ref message);
}

private void Initialize()
{
    m_usbDevice = new USBDeviceSavannaFlash();

    m_isStopped = false;
    m_isExit = false;

    m_appState = AppState.Ready;
    m_getProgressMaxDelegate = GetProgressMax;
    m_showProgressValueDelegate = ShowProgressValue;

    m_notificationHandle = IntPtr.Zero;

    m_appError = Error.NONE;
    m_providedBuildName = "";

    // Builds are loaded before EnterStateReady so the target type is set before the first
    // detection.
    this.ExtractFlashImageResourceNames();
    this.SetApplicationTitle();
    this.EnterStateReady();
}

private void EnterStateReady()
{
    // SetState(Ready) clears m_isStopped, so it is set back to true here. It stays true unless
    // AttemptDeviceDetect verifies a radio and moves to WaitingForStart, which clears it again.
    // FlashSavanna only writes while it is false.
    this.SetState(AppState.Ready);

    m_isStopped = true;

    try
    {
        m_usbDevice.Close();
        this.AttemptDeviceDetect();
    }
    catch (Exception err)
    {
        String str = err.Message.ToString();

        // An error naming SavannaFlashDLL.dll is shown as a driver hint rather than as an error.
        if (err.Message.Contains("SavannaFlashDLL.dll"))
        {
            str = "It is likely that the MIREVEL USB Flash driver has not been installed." +
                  "\nThe driver must be installed first before proceeding with flashing.";
            GUIUtil.MessageBoxWarn(STRING_APP_NAME, str);
        }
        else
        {
            GUIUtil.MessageBoxError(STRING_APP_NAME, str);
        }
    }
}

private bool AttemptDeviceDetect()
{
    bool result = false;

    if (this.VerifySavanna())
    {   
        this.SetState(AppState.WaitingForStart);
        result = true;
    }

    return result;
}

/// <summary>
/// Get progress maximum, delegate method.
/// </summary>
/// <param name="maximum">progress maximum</param>
private void GetProgressMax(int maximum)
{
    m_downloadProgressBar.Maximum = maximum;
    Application.DoEvents();
}

/// <summary>
/// Show progress current, delegate method.
/// </summary>
/// <param name="current">progress current</param>
private void ShowProgressValue(int current)
{
    m_downloadProgressBar.Value = current;
    Application.DoEvents();
}

private void ExtractFlashImageResourceNames()
{
    currPackages = new List<Package_Entry>(); 
    originalPackages = new List<Package_Entry>();

    Assembly assembly = Assembly.GetExecutingAssembly();
    
    foreach (string resourceName in assembly.GetManifestResourceNames())
    {
        if (resourceName.ToLower().Contains(APP_STRING_CSHARP_RES_BIN_EXT.ToLower()))
        {
            Stream inputStream = assembly.GetManifestResourceStream(resourceName);

            IResourceReader reader = new ResourceReader(inputStream);

            IDictionaryEnumerator enumerator = reader.GetEnumerator();

            String description;
            while (enumerator.MoveNext())
            {
                description = enumerator.Key.ToString();

                // Check that the described resource is a JIMAGE file.
                if (description.ToLower().Contains(APP_STRING_JIMAGE_EXT.ToLower()))
                {
                    // Keys have the form device/firmware/editor/file. For example,
                    // "Mobile/1.2/3.4/app.jimage" gives device "Mobile", display "Mobile - 1.2"
                    // and list entry "app.jimage". A key with fewer than four segments throws
                    // here.
                    String[] data = description.Split('/');

                    Package_Entry entry = default(Package_Entry);

                    entry.device = data[0];
                    entry.firmware = data[1];
                    entry.editor = data[2];
                    entry.display = entry.device + " - " + entry.firmware;

                    if (originalPackages.Count == 0)
                    {
                        entry.list = new List<string>();
                        entry.list.Add(data[3]);

                        entry.fullList = new List<string>();
                        entry.fullList.Add(description);

                        m_buildsListBox.Items.Add(entry);

                        m_buildsListBox.DisplayMember = "display";

                        currPackages.Add(entry);

                        originalPackages.Add(entry);
                    }
                    else
                    {
                        // Files whose device and firmware match an existing build are merged into
                        // that build instead of forming a new list entry.
                        Tuple<bool, Package_Entry> packageCheck = checkIfInPackages(entry.display);

                        if (packageCheck.Item1 == false)
                        {
                            entry.list = new List<string>();
                            entry.list.Add(data[3]);

                            entry.fullList = new List<string>();
                            entry.fullList.Add(description);

                            m_buildsListBox.Items.Add(entry);

                            m_buildsListBox.DisplayMember = "display";

                            currPackages.Add(entry);

                            originalPackages.Add(entry);
                        }
                        else
                        {
                            // The returned entry shares its list objects with the one in
                            // originalPackages, so these adds reach the stored build.
                            packageCheck.Item2.list.Add(data[3]);

                            packageCheck.Item2.fullList.Add(description);
                        }
                    }
                }
            }

            reader.Close();
            inputStream.Close();
        }

        // packagesArr must stay index-aligned with the items of m_buildsListBox, since
        // SelectedIndex is used to index it.
        packagesArr = currPackages.ToArray();

        if (m_buildsListBox.Items.Count > 0)
            m_buildsListBox.SelectedIndex = 0;
    }

    // Sort package list
    for (int x = 0; x < m_buildsListBox.Items.Count; x++)
    {
        Package_Entry temp = (Package_Entry)m_buildsListBox.Items[x];

        temp.fullList.Sort();
        temp.list.Sort();

        m_buildsListBox.Items[x] = temp;

        currPackages[x].fullList.Sort();
        currPackages[x].list.Sort();

        originalPackages[x].fullList.Sort();
        originalPackages[x].list.Sort();

        packagesArr[x].fullList.Sort();
        packagesArr[x].list.Sort();
    }

    m_buildsListBox_SelectedIndexChanged();
}

private bool ExtractResourceToFile(String resourceDescription, String fileName)
{
    bool result = false;

    Assembly assembly = Assembly.GetExecutingAssembly();

    foreach (string resourceName in assembly.GetManifestResourceNames())
    {
        if (resourceName.ToLower().Contains(APP_STRING_CSHARP_RES_BIN_EXT.ToLower()))
        {
            Stream inputStream = assembly.GetManifestResourceStream(resourceName);

            IResourceReader reader = new ResourceReader(inputStream);

            IDictionaryEnumerator enumerator = reader.GetEnumerator();

            byte[] buffer;
            int length;

            while (enumerator.MoveNext())
            {
                String description = enumerator.Key.ToString();

                // Keys match case-insensitively on the whole key. The first match in any
                // .resources stream wins, and later streams are not read.
                if (description.ToLower() == resourceDescription.ToLower())
                {
                    buffer = (byte[])enumerator.Value;
                    length = buffer.GetLength(0);

                    FileStream outputStream = File.Create(fileName);

                    if (outputStream != null)
                    {
                        int index;
                        int tempLength;

                        // The image is written in 100 KB chunks (102400 = 100 × 1024). For
                        // example, 250,000 bytes go out as 102400, 102400 and 45200.
                        for (index = 0; index < length; index += 102400)
                        {
                            if ((length - index) >= 102400)
                                tempLength = 102400;
                            else
                                tempLength = length - index;

                            outputStream.Write(buffer, index, tempLength);
                        }

                        outputStream.Close();
                        result = true;
                        break;
                    }
                    else
                    {
                        result = false;
                        break;
                    }
                }
            }
            reader.Close();
            inputStream.Close();
        }

        if (result == true)
            break;
    }

    return result;
}

/// <summary>
/// Verify the connected unit is a Savanna device by sending an init
/// to the unit and verifying the reply packet is in the proper format.
/// </summary>
/// <returns>true if flash downgrade init packet returned as expected; else false</returns>
private bool VerifySavanna()
{
    bool result = false;

    if (m_usbDevice.Connect())
    {
        byte[] buffer = new byte[SAVANNA_BOOT_INIT_LENGTH_IN_BYTES];
        // The unit must send a 7-byte boot packet after connecting. Fewer bytes, or any other
        // values, reject it.
        int length = m_usbDevice.ReadBlock(ref buffer, SAVANNA_BOOT_INIT_LENGTH_IN_BYTES);

        if (length == SAVANNA_BOOT_INIT_LENGTH_IN_BYTES)
            result = true;
        else
            result = false;

        if (result == true)
        {
            result = (buffer[0] == SAVANNA_BOOT_INIT_BYTE_0) &&
                     (buffer[1] == SAVANNA_BOOT_INIT_BYTE_1) &&
                     (buffer[2] == SAVANNA_BOOT_INIT_BYTE_2) &&
                     (buffer[3] == SAVANNA_BOOT_INIT_BYTE_3) &&
                     (buffer[4] == SAVANNA_BOOT_INIT_BYTE_4) &&
                     (buffer[5] == SAVANNA_BOOT_INIT_BYTE_5) &&
                     (buffer[6] == SAVANNA_BOOT_INIT_BYTE_6);

            if (result == false)
            {
                Console.Error.WriteLine("********** VERIFY SAVANNA UNEXPECTED VALUES " + length + " **********");
            }
        }
        // A rejected unit is closed so the next detection attempt starts from a closed device.
        if (result == false)
            m_usbDevice.Close();
    }

    return result;
}

private bool IsTargetOK()
{
    bool result;

    USBDeviceSavannaFlash.RadioType usbRadioType = m_usbDevice.GetRadioType();

    // A POSSIBLE_LEGACY radio passes for any target. The enum's zero value and PORTABLE_G2 are
    // treated as interchangeable in both directions.
    if (usbRadioType == USBDeviceSavannaFlash.RadioType.POSSIBLE_LEGACY)
    {
        result = true;
    }
    else if ((m_targetRadioType == 0) || (m_targetRadioType == USBDeviceSavannaFlash.RadioType.PORTABLE_G2))
    {
        result = (usbRadioType == 0) || (usbRadioType == USBDeviceSavannaFlash.RadioType.PORTABLE_G2);
    }
    else
    {
        result = (usbRadioType == m_targetRadioType);
    }

    return result;
}

private bool InitSavannaFlashing()
{
    return (m_usbDevice.FlashInit() == 1);
}

private bool FlashSavanna()
{
    m_firstTimeFlashing = false;
    flashingRadio = true;
    
    m_appError = Error.NONE;

    // Disables the checkbox
    m_autoWriteCheckbox.Enabled = false;

    bool result;
    
    // A radio that no build of the list matches (the list is filtered to its type) is refused
    // like one of another type.
    if (IsTargetOK() && m_buildsListBox.SelectedIndex >= 0) 
    {
        this.SetState(AppState.Downloading);

        result = false;
        int flashedCount = 0;

        if (!m_isStopped)
        {
            result = InitSavannaFlashing();

            if (result)
            {
                Application.DoEvents();

                // The stop flag is read only between files, so a Stop or a confirmed close lets
                // the current file finish. fullList[x] and list[x] must name the same image.
                for (int x = 0; !m_isStopped && x < packagesArr[m_buildsListBox.SelectedIndex].fullList.Count; x++)
                {
                    String resourceDescription = packagesArr[m_buildsListBox.SelectedIndex].fullList[x];
                    // Each image is copied to the temp folder under its short file name and
                    // deleted after flashing.
                    String fileName = Path.GetTempPath() + packagesArr[m_buildsListBox.SelectedIndex].list[x];
                    

                    if (this.ExtractResourceToFile(resourceDescription, fileName))
                    {
                        // Update current download progress message and reset the progress bar.
                        m_currentDownloadLabel.Text = "Currently downloading:  " + resourceDescription;
                        this.ShowProgressValue(0);

                        // The delegates are called back during the write. Each ends in
                        // Application.DoEvents, which lets Stop clicks and device messages be
                        // processed while the write runs.
                        result = (m_usbDevice.FlashFileWCB(fileName, m_getProgressMaxDelegate, m_showProgressValueDelegate) > 0);

                        if (result)
                            flashedCount++;

                        LogEvent("File [" + resourceDescription + "] was " +
                                  (result ? "successfully" : "UNSUCCESSFULLY") +
                                  " flashed.");

                        // A 500 ms pause follows each file, successful or not, before the temp
                        // copy is deleted.
                        Thread.Sleep(SAVANNA_DELAY_INTER_FLASH_FILE_IN_MS);

                        File.Delete(fileName);
                    }
                    else
                        LogEvent("Could not extract file: " + resourceDescription);
                }

                LogEvent("-----------------------------------------");
            }
            else
            {
                LogEvent("Unable to initialize flash mode.");
                LogEvent("-----------------------------------------");
                m_appError = Error.FLASH_INITIALIZATION;
            }
        }

        // The radio is reset after every attempt, including a failed init or a stop before the
        // first file.
        if (!m_usbDevice.Reset())
        {
            LogEvent("Unable to reset radio.");
            LogEvent("-----------------------------------------");
        }

        // Re-detection here may move straight to WaitingForStart and enable Start. With Auto-Write
        // on, that begins the next flash through the EnabledChanged handler.
        this.EnterStateReady();

        // Only a run with no earlier error is checked for completeness. flashedCount must equal
        // GetValidFileCount(), or the exit code becomes FLASH_INCOMPLETE.
        if (m_appError == Error.NONE)
        {
            if (flashedCount == this.GetValidFileCount())
            {
                result = true;
            }
            else
            {
                m_appError = Error.FLASH_INCOMPLETE;
                result = false;
            }
        }
    }
    else
    {
        GUIUtil.MessageBoxError(STRING_APP_NAME, "The attached radio/device is not a " + m_targetTextBox.Text + ".");
        m_appError = Error.INCOMPATIBLE_TARGET;
        result = false;
    }

    // Enables or disables the checkbox depending on if legacy radios are checked
    m_autoWriteCheckbox.Enabled = checkLegacyG2();

    flashingRadio = false;

    return result;
}

private int GetValidFileCount()
{
    return m_filesToFlashListBox.Items.Count;
}

/// <summary>
/// Set state.
/// </summary>
/// <param name="appState">application state</param>
private void SetState(AppState appState)
{
    String statusString = "Status:  ";

    m_appState = appState;

    switch (m_appState)
    {
        // Ready and WaitingForStart both clear the stop flag and the progress display.
        case AppState.Ready:
        case AppState.WaitingForStart:
            statusString += "Ready";
            m_isStopped = false;
            m_downloadProgressBar.Minimum = 0;
            m_downloadProgressBar.Value = 0;
            m_currentDownloadLabel.Text = "Currently downloading:  None";
            break;
        case AppState.Downloading:
            statusString += "Downloading...";
            break;
    }

    this.EnableGUIStart();
    this.EnableGUIStop();

    m_statusLabel.Text = statusString;
    Application.DoEvents();
}

private void LogEvent(string eventString)
{
    m_eventLogListBox.Items.Add( eventString );
    // Keeps the newest entry in view.
    m_eventLogListBox.TopIndex = m_eventLogListBox.Items.Count - 1;
    Application.DoEvents();
}

/// <summary>
/// Prompt on stop.
/// </summary>
/// <param name="decisionString">decision string</param>
/// <returns>dialog result</returns>
private DialogResult PromptOnStop(string decisionString)
{
    return GUIUtil.MessageBoxDecide(
        STRING_APP_NAME,
        "Flash Update is in progress." + decisionString + " ?");
}

/// <summary>
/// Enable GUI Stop.
/// </summary>
private void EnableGUIStop()
{
    m_stopButton.Enabled = (m_appState == AppState.Downloading);
    m_stopButton.Text = "Stop";
}

/// <summary>
/// Enable GUI Start.
/// </summary>
private void EnableGUIStart()
{
    m_startButton.Enabled = (m_appState == AppState.WaitingForStart);
}

/// <summary>
/// Set application title.
/// </summary>
private void SetApplicationTitle()
{
    this.Text = String.Format("Radio Flash Update - {0} {1}.{2}.{3}",
        STRING_APP_NAME,
        APP_VERSION_MAJOR,
        APP_VERSION_MINOR,
        APP_VERSION_REVISION,
        m_providedBuildName);

    if (m_providedBuildName != "")
    {
        this.Text = this.Text + " (" + m_providedBuildName + ")";
    }
}

private void OnMainForm_Shown(object sender, EventArgs e)
{
    // Attempt to load the icon named "logo.ico".
    try
    {
        this.Icon = new System.Drawing.Icon("logo.ico");
    }
    catch (Exception)
    {

    }

    // Register main window to receive notifications for USB Savanna Flashing Device(s).
    m_usbDevice.RegisterForDeviceNotificationsSavannaFlashNoSearch(this.Handle, ref m_notificationHandle);
}

private void OnMainForm_FormClosing(object sender, FormClosingEventArgs e)
{
    bool cancel;

    switch (m_appState)
    {
        case AppState.Downloading:
            // Answering Yes stops the loop after the current file. It also marks the exit so
            // ProcessArgumentList does not close the form again.
            cancel = PromptOnStop("Close application") != DialogResult.Yes;
            e.Cancel = cancel;
            m_isStopped = !cancel;
            m_isExit = m_isStopped;
            break;
        case AppState.WaitingForStart:
            // A verified radio is reset before the application exits.
            m_usbDevice.Reset();
            m_isStopped = true;
            m_isExit = true;
            break;
        default:
        case AppState.Ready:
            m_isStopped = true;
            m_isExit = true;
            break;
    }
}

private void OnStopButton_Click(object sender, EventArgs e)
{
    m_isStopped = true;
    m_stopButton.Enabled = false;
    // The button stays "Pending" until the next SetState, where EnableGUIStop restores the text.
    m_stopButton.Text = "Pending";
    Application.DoEvents();
}

internal void OnDeviceChange(Message message)
{
    // Exceptions are swallowed so a device message never escapes the window procedure.
    try
    {
        if (USBDevice.IsDeviceInterface(message))
        {
            USBDevice.DeviceType deviceType = USBDevice.GetDeviceType(message);

            switch (message.WParam.ToInt32())
            {
                case DBT_DEVICEARRIVAL:
                    if (deviceType == USBDevice.DeviceType.SAVANNA_FLASH)
                    {
                        switch (m_appState)
                        {
                            // A newly arrived flash device re-runs detection only while Ready. A
                            // verified or busy device is left alone.
                            case AppState.Ready:
                                this.EnterStateReady();
                                break;
                            case AppState.WaitingForStart:
                            case AppState.Downloading:
                                Console.Error.WriteLine("Device arrived in state " + m_appState.ToString());
                                break;
                            default:
                                Console.Error.WriteLine("Unknown state %d" + m_appState.ToString());
                                break;
                        }
                    }
                    break;
                case DBT_DEVICEREMOVECOMPLETE:
                    if (deviceType == USBDevice.DeviceType.SAVANNA_FLASH)
                    {
                        // Connection lost
                        switch (m_appState)
                        {
                            // Removal of a flash device returns to Ready from any state, which
                            // closes the device and retries detection.
                            case AppState.Ready:
                            case AppState.WaitingForStart:
                            case AppState.Downloading:
                                this.EnterStateReady();
                                break;
                            default:
                                Console.Error.WriteLine("Unknown state " + m_appState.ToString());
                                break;
                        }
                    }
                    break;
            }
        }
    }
    catch (Exception)
    {
    }
}

private void OnEventLogClearToolStripMenuItem_Click(object sender, EventArgs e)
{
    m_eventLogListBox.Items.Clear();
}

private void OnStartButtonClick(object sender, EventArgs e)
{
    if (m_buildsListBox.Items.Count > 0)
    {
        m_buildsListBox.Enabled = false;

        // Flashes the files
        FlashSavanna();

        m_buildsListBox.Enabled = true;

        // If the checkbox isn't checked, reset the list
        if (m_autoWriteCheckbox.Checked == false)
        {
            resetBuildsList();
            m_firstTimeFlashing = true;
            return;
        }

        // With auto-write, the full list is restored so the next radio's type can filter it
        // afresh.
        if (autoWriteBetweenDevices)
        {
            resetBuildsList();
        }
    }
    else
    {
        GUIUtil.MessageBoxError(STRING_APP_NAME, "There are no supported builds for this device type.");
    }
}

private void OnArgumentListTimer_Tick(object sender, EventArgs e)
{
    m_argumentListTimer.Enabled = false;

    this.ProcessArgumentList();
}

/// <summary>
/// Checks if the package that is trying to be added is already in list
/// </summary>
/// <param name="newEntrydisplay">display name of the package (radio type and firmware)</param>
/// <returns>Returns if the file is already in the list</returns>
private Tuple<bool,Package_Entry> checkIfInPackages(String newEntrydisplay)
{
    foreach (Package_Entry entry in originalPackages)
    {
        if (newEntrydisplay == entry.display)
        {
            return Tuple.Create(true, entry);
        }
    }

    return Tuple.Create(false, new Package_Entry());
}

/// <summary>
/// Checks when a build version is selected so that its files can be shown in the list
/// </summary>
private void m_buildsListBox_SelectedIndexChanged(object sender = null, EventArgs e = null)
{
    // Clearing the list raises this with no selection.
    if (m_buildsListBox.SelectedIndex < 0)
        return;

    Package_Entry tempPackage = packagesArr[m_buildsListBox.SelectedIndex];

    m_neoVisionVersionLabel.Text = APP_STRING_NEOVISION_LABEL_PREFIX + tempPackage.editor;
    m_filesToFlashListBox.Items.Clear();

    for (int x = 0; x < tempPackage.list.Count; x++)
    {
        String currPackageToAdd = tempPackage.list[x];

        m_filesToFlashListBox.Items.Add(currPackageToAdd);

    }

    try
    {
        m_targetRadioType = TARGET_NAME_LUT[tempPackage.device];
        m_targetTextBox.Text = tempPackage.device;
    }
    catch
    {
        GUIUtil.MessageBoxError(STRING_APP_NAME, tempPackage.device + " is not recoginized as a valid Radio Type");
    }
}

/// <summary>
/// Removed radio types that don't match the connect one if auto-write is checked
/// </summary>
private void removeOtherRadioTypes()
{
    USBDeviceSavannaFlash.RadioType usbRadioType = m_usbDevice.GetRadioType();

    currPackages.Clear();
    m_buildsListBox.Items.Clear();

    foreach (Package_Entry entry in originalPackages)
    {
        try
        {
            // Device names missing from TARGET_NAME_LUT throw KeyNotFoundException and are skipped
            // by the empty catch.
            if (TARGET_NAME_LUT[entry.device] == usbRadioType)
            {
                m_buildsListBox.Items.Add(entry);
                currPackages.Add(entry);

                packageChanged = true;
            }
            else if ((TARGET_NAME_LUT[entry.device] == USBDeviceSavannaFlash.RadioType.PORTABLE_G2) && usbRadioType == 0 && flashLegacyG2sToolStripMenuItem.Checked == true)
            {
                m_buildsListBox.Items.Add(entry);
                currPackages.Add(entry);

                packageChanged = true;
            }
        }
        catch { }
    }

    // Update packages array if changed
    if (packageChanged)
    {
        // packagesArr is rebuilt only when something matched. SelectedIndex indexes it, so it has
        // to follow the list box.
        packagesArr = currPackages.ToArray();
    }

    // Select the index
    if (m_buildsListBox.Items.Count > 0)
    {
        // Selecting index 0 raises SelectedIndexChanged, which sets the target type for the
        // filtered list.
        m_buildsListBox.SelectedIndex = 0;
    }
}

/// <summary>
/// Restores the packages list to include all the found and switch back to the index of the chosen radio type
/// </summary>
private void resetBuildsList()
{
    // The full list is rebuilt only after a filter has run. flashLegacyG2sToolStripMenuItem_Click
    // sets packageChanged first so that it always rebuilds.
    if (packageChanged)
    {

        m_buildsListBox.Items.Clear();
        currPackages.Clear();

        foreach (Package_Entry entry in originalPackages)
        {
            currPackages.Add(entry);
            m_buildsListBox.Items.Add(entry);
        }

        packagesArr = currPackages.ToArray();
    }

    packageChanged = false;

    if (m_buildsListBox.Items.Count > 0)
    {
        m_buildsListBox.SelectedIndex = 0;
    }
}

[Obsolete("getRadioType is deprecated, use TARGET_NAME_LUT instead.")]
private int getRadioType(String radioType)
{
    switch (radioType)
    {
        case "Portable":
            return 0;
        case "Mobile":
            return 1;
        case "Control Head":
            return 2;
        case "Handheld Control Head":
            return 3;
        case "Portable-G2":
            return 4;
    }

    return -1;
}

/// <summary>
/// Checks if auto-write is checked
/// </summary>
private void m_autoWriteCheckbox_CheckedChanged(object sender, EventArgs e)
{
    // Unchecking restores all builds and re-arms the first-flash flag. If a radio is waiting, the
    // list is narrowed to its type.
    if (m_autoWriteCheckbox.Checked == false)
    {
        resetBuildsList();
        m_firstTimeFlashing = true;
    }

    if (m_startButton.Enabled == true)
    {
        removeOtherRadioTypes();
    }
}

/// <summary>
/// When the start button is changed to an enabled state flashing is possible
/// </summary>
private void m_startButton_EnabledChanged(object sender, EventArgs e)
{
    // Start is enabled each time a radio is verified. So once a first flash has been done with
    // Auto-Write checked, every newly detected radio is flashed from here without a click.
    if (m_startButton.Enabled == true)
    {
        // If flashing between packages, need to remove the other builds
        if (m_autoWriteCheckbox.Checked == true && m_firstTimeFlashing == false)
        {
            m_buildsListBox.Enabled = false;
            if (autoWriteBetweenDevices)
            {
                removeOtherRadioTypes();

                FlashSavanna();
                resetBuildsList();
            }
            else
            {
                FlashSavanna();
            }


            m_buildsListBox.Enabled = true;
            
            
        }
        else
        {
            removeOtherRadioTypes();
        }
    }
    else
    {
        // If a legacy G2 is attached and then a regular one is, the checkbox will be unchecked
        if (flashingRadio == false)
        {
            m_autoWriteCheckbox.Checked = false;
            resetBuildsList();
        }


    }
}

private void m_stopButton_EnabledChanged(object sender, EventArgs e)
{

}

/// <summary>
/// Checks the chosen packages to determine if it's possible to swap between them without any issues
/// </summary>
/// <returns>Returns a result of whether or not it's possible to auto-write between the chosen build</returns>
private bool checkAutoWrite()
{
    // Auto-write picks a build by radio type alone, so it is allowed only when none of the first
    // five types has more than one build. Two "Mobile" builds give a count of 2 and return false.
    // Types outside those five are not counted.
    int[] radioTypesCounter = new int[NUM_DOWNLOAD_TYPES];
    int highestNum = 1;

    foreach (Package_Entry entry in originalPackages)
    {
        switch (entry.device)
        {
            case "Portable":
                radioTypesCounter[0] += 1;
                break;
            case "Mobile":
                radioTypesCounter[1] += 1;
                break;
            case "Control Head":
                radioTypesCounter[2] += 1;
                break;
            case "Handheld Control Head":
                radioTypesCounter[3] += 1;
                break;
            case "Portable-G2":
                radioTypesCounter[4] += 1;
                break;
        }
    }

    for (int x = 0; x < radioTypesCounter.Length; x++)
    {
        if (radioTypesCounter[x] > highestNum)
        {
            return false;
        }
    }
        

    return true;
}

private void flashLegacyG2sToolStripMenuItem_Click(object sender, EventArgs e)
{
    // Set flashing legacy radio type to true
    flashingLegacyG2s = flashLegacyG2sToolStripMenuItem.Checked;

    // Forces resetBuildsList to rebuild, then narrows the list again if a radio is already
    // waiting.
    packageChanged = true;
    resetBuildsList();

    if (m_appState == AppState.WaitingForStart)
    {
        removeOtherRadioTypes();
    }

    // Enables or disables the checkbox depending on the legacy radio check
    m_autoWriteCheckbox.Enabled = checkLegacyG2();
}

/// <summary>
/// Checks the list of packages to determine if any legacy radios are in there, and if it's possible to swap between them
/// </summary>
/// <returns>Returns a boolean of the result of enabling the auto-write checkbox</returns>
private bool checkLegacyG2()
{
    // If flashing a legacy radio, check if it's possible to auto-write
    if (flashLegacyG2sToolStripMenuItem.Checked)
    {
        // With the legacy option on, Portable and Portable-G2 builds together also block
        // auto-write.
        return checkPortableTypes();
    }

    return autoWriteBetweenDevices;
}

/// <summary>
/// check if it is possible to auto-write Portable and Portable-G2s
/// </summary>
/// <returns>boolean for trying to enable the auto-write feature</returns>
private bool checkPortableTypes()
{
    // Because of that extra offer, having both Portable and Portable-G2 builds blocks auto-write
    // while the legacy option is on.
    int[] radioTypesCounter = new int[NUM_DOWNLOAD_TYPES];

    foreach (Package_Entry entry in originalPackages)
    {
        switch (entry.device)
        {
            case "Portable":
                radioTypesCounter[0] += 1;
                break;
            case "Portable-G2":
                radioTypesCounter[4] += 1;
                break;
        }
    }

    // If both Portables/G2s are found in the list of packages, they
    // shouldn't be allowed to auto-write
    for (int x = 0; x < radioTypesCounter.Length; x++)
    {
        if (radioTypesCounter[0] > 0 && radioTypesCounter[4] > 0)
        {
            return false;
        }
    }

    return autoWriteBetweenDevices;
}

}
}
