/*
 * Drives the Lightning flashing form through its controls: each test attaches a device spec, opens
 * the form with Program.MainWin set, and loads a .bk package that Package builds on the fly.
 * Writing a path into m_file1TextBox loads the package, Start clicks the start button while
 * collecting message box texts, and results are read from the folder Attach returned, the return
 * code compared with Lightning.MainForm.Error values, the status label and the event log. Device
 * arrival and removal are sent as window messages, and the FIPSCOM tests also run a SavannaRadio
 * and pump until the update ends. Private fields are reached by name through Field, so renaming
 * them breaks these tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static Tests.FormDriver;

namespace Tests
{
    public class LightningTests
    {
        /// <summary>Opens Lightning as Program.Main does, with the form as Program.MainWin.</summary>
        static Lightning.MainForm Open()
        {
            var form = new Lightning.MainForm(new List<string>());
            // The static field is set before Show so it is in place for any start-up code; if the
            // type or field is renamed, GetType or GetField returns null and this line throws.
            typeof(Lightning.MainForm).Assembly.GetType("Lightning.Program").GetField("MainWin").SetValue(null, form);
            form.Show();
            Pump();
            return form;
        }

        /// <summary>Writes a .bk package: radio.info naming radioType and the given images.</summary>
        static string Package(string radioType, params string[] images)
        {
            // Each package gets a unique temp name, so tests never share a package file.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".bk");
            using (ZipArchive archive = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                // radio.info holds the radio type and a CRLF; the target the form shows later
                // matches this type.
                using (StreamWriter writer = new StreamWriter(archive.CreateEntry("radio.info").Open()))
                    writer.Write(radioType + "\r\n");
                foreach (string image in images)
                    using (Stream stream = archive.CreateEntry(image).Open())
                        stream.Write(new byte[] { 1, 2, 3, (byte)image[0] }, 0, 4);
            }
            return path;
        }

        static string[] Items(Control form, string listName)
        {
            // Each item is compared by its ToString text.
            return Find<ListBox>(form, listName).Items.Cast<object>().Select(item => item.ToString()).ToArray();
        }

        static List<string> Start(Control form, DialogResult answer = DialogResult.OK)
        {
            // The answer is given to the boxes closed during the click; OK suits plain notices,
            // while Yes or No answer a question.
            return CloseBoxes(() => Find<Button>(form, "m_startButton").PerformClick(), answer);
        }

        [Fact]
        public void StartShowsTheRadioTabTheDeviceSearchAndTheAttachedRadioReady()
        {
            Attach("flash:0");
            // The form is built and wired to Program.MainWin by hand rather than through Open, so
            // the status handler can be attached before Show and catch the texts set during
            // start-up.
            var form = new Lightning.MainForm(new List<string>());
            typeof(Lightning.MainForm).Assembly.GetType("Lightning.Program").GetField("MainWin").SetValue(null, form);
            var status = (ToolStripStatusLabel)Find<StatusStrip>(form, "statusStrip1").Items["m_appToolStripStatusLabel"];
            List<string> shown = new List<string>();
            // Every change of the status text is recorded, so the test checks the order of texts
            // and not only the last one.
            status.TextChanged += (s, e) => shown.Add(status.Text);
            using (form)
            {
                form.Show();
                // A second of pumping lets the device search finish and clear the status to an
                // empty string.
                Pump(1000);
                Assert.Equal(new[] { "Searching for supported devices...", "" }, shown);
                Assert.Equal("Flash Update - Lightning 2.2.7", form.Text);
                TabControl tabs = Find<TabControl>(form, "m_mainTabControl");
                Assert.Equal(new[] { "Radio" }, tabs.TabPages.Cast<TabPage>().Select(page => page.Text));
                Assert.True(Find<Button>(form, "m_startButton").Enabled);
            }
        }

        [Fact]
        public void TypedPackageListsItsImagesSortedWithTheTarget()
        {
            Attach("none");
            using (var form = Open())
            {
                // Setting the text is enough to load the package; notes.txt is not listed, and the
                // images come out sorted although the package stores b before a.
                Find<TextBox>(form, "m_file1TextBox").Text = Package("Mobile", "b.jimage", "a.jimage", "notes.txt");

                Assert.Equal(new[] { "a.jimage", "b.jimage" }, Items(form, "m_subFiles"));
                // The target is shown in a Label, whatever the control's name says.
                Assert.Equal("Mobile", Find<Label>(form, "m_targetTextBox").Text);
            }
        }

        [Fact]
        public void MissingPackageOrUnknownRadioTypeShowsTheErrorBox()
        {
            Attach("none");
            using (var form = Open())
            {
                TextBox path = Find<TextBox>(form, "m_file1TextBox");
                // The box appears during the text change itself, so the assignment runs inside
                // CloseBoxes.
                List<string> boxes = CloseBoxes(() => path.Text = "/nonexistent/package.bk");
                Assert.Contains(boxes, text => text.Contains("/nonexistent/package.bk does not exist"));

                boxes = CloseBoxes(() => path.Text = Package("Walkie-Talkie", "a.jimage"));
                Assert.Contains(boxes, text => text.Contains("Walkie-Talkie is not recoginized as a valid Radio Type"));
                // After the unknown type, none of the package's images are listed.
                Assert.Empty(Items(form, "m_subFiles"));
            }
        }

        [Fact]
        public void StartFlashesEveryImageOfThePackageAndShowsSuccess()
        {
            string flashed = Attach("flash:1");
            using (var form = Open())
            {
                Find<TextBox>(form, "m_file1TextBox").Text = Package("Mobile", "b.jimage", "a.jimage");
                // Images an earlier run left behind do not stop the extraction.
                string images = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BK_images")).FullName;
                File.WriteAllText(Path.Combine(images, "radio.info"), "Portable\r\n");
                // A successful run shows no box at all.
                Assert.Empty(Start(form));

                Assert.Equal(new[] { "a.jimage", "b.jimage" }, Directory.GetFiles(flashed).Select(Path.GetFileName).OrderBy(s => s));
                // The last byte 'b' shows b.jimage was written from the package's own b entry.
                Assert.Equal(new byte[] { 1, 2, 3, (byte)'b' }, File.ReadAllBytes(Path.Combine(flashed, "b.jimage")));
                Assert.Equal(0, form.GetReturnApplicationCode());
                Assert.True(Find<Label>(form, "m_successTextBox").Visible);
                Assert.Contains(Items(form, "m_eventLogListBox"), line => line == "File [a.jimage] was successfully flashed.");
            }
        }

        [Fact]
        public void PackageForAnotherRadioTypeIsRefusedAsIncompatible()
        {
            string flashed = Attach("flash:1");
            using (var form = Open())
            {
                // The target is checked before anything is written, so the folder stays empty
                // after the refusal.
                Find<TextBox>(form, "m_file1TextBox").Text = Package("Portable", "a.jimage");
                List<string> boxes = Start(form);

                Assert.Contains(boxes, text => text.Contains("The attached radio/device is not a Portable."));
                Assert.Equal((int)Lightning.MainForm.Error.INCOMPATIBLE_TARGET, form.GetReturnApplicationCode());
                Assert.Empty(Directory.GetFiles(flashed));
            }
        }

        [Fact]
        public void StartWithoutAPackageReportsMissingInputFiles()
        {
            Attach("flash:0");
            using (var form = Open())
            {
                List<string> boxes = Start(form);

                Assert.Contains(boxes, text => text.Contains("Please select at least one file to flash."));
                Assert.Equal((int)Lightning.MainForm.Error.INPUT_FILES, form.GetReturnApplicationCode());
            }
        }

        [Fact]
        public void PackageChangedOnDiskIsNotFlashedWhenDeclined()
        {
            string flashed = Attach("flash:0");
            using (var form = Open())
            {
                string package = Package("Portable", "a.jimage");
                Find<TextBox>(form, "m_file1TextBox").Text = package;
                // Appending bytes after selection changes the file on disk; the form notices at
                // Start and asks, and answering No ends the run with RADIO_FLASH_INITIALIZATION.
                File.AppendAllText(package, "changed");
                List<string> boxes = Start(form, DialogResult.No);

                Assert.Contains(boxes, text => text.Contains("Zip file has changed on disk since selected"));
                Assert.Equal((int)Lightning.MainForm.Error.RADIO_FLASH_INITIALIZATION, form.GetReturnApplicationCode());
                Assert.Empty(Directory.GetFiles(flashed));

                // Replaced by a package for another radio and accepted: the new target is checked.
                flashed = Attach("flash:0");
                // A fresh spec and an arrival message are given before the second Start, so that
                // attempt runs against a newly detected radio.
                SendDeviceChange(form, DBT_DEVICEARRIVAL, FLASH_DEVICE_NAME);
                // The package is overwritten in place with a Mobile one; answering Yes makes the
                // form use the new contents, whose Mobile target is refused, so nothing is
                // flashed.
                File.Copy(Package("Mobile", "m.jimage"), package, true);
                boxes = Start(form, DialogResult.Yes);
                Assert.Contains(boxes, text => text.Contains("The attached radio/device is not a Mobile."));
                Assert.Empty(Directory.GetFiles(flashed));
            }
        }

        [Fact]
        public void StopDuringTheFirstImageLeavesTheFlashIncomplete()
        {
            string flashed = Attach("flash:0");
            using (var form = Open())
            {
                Find<TextBox>(form, "m_file1TextBox").Text = Package("Portable", "a.jimage", "b.jimage");
                // The stop is armed before Start, so a.jimage is written but b.jimage never is,
                // and the run ends as RADIO_FLASH_INCOMPLETE.
                StopOnFirstProgress(form);
                List<string> boxes = Start(form);

                Assert.Equal(new[] { "a.jimage" }, Directory.GetFiles(flashed).Select(Path.GetFileName));
                Assert.Contains(boxes, text => text.Contains("One or more files could not be flashed successfully."));
                Assert.Equal((int)Lightning.MainForm.Error.RADIO_FLASH_INCOMPLETE, form.GetReturnApplicationCode());
            }
        }

        [Fact]
        public void HelpMenuExplainsFlashModeAndShowsTheAboutBox()
        {
            Attach("none");
            using (var form = Open())
            {
                // The help entries sit under the item named fileToolStripMenuItem and are found by
                // name, so renames break this test but reordering does not.
                ToolStripMenuItem help = (ToolStripMenuItem)Find<MenuStrip>(form, "menuStrip1").Items["fileToolStripMenuItem"];
                List<string> boxes = CloseBoxes(() => help.DropDownItems["m_helpPlacingTheRadioInFlashModeToolStripMenuItem"].PerformClick());
                Assert.Contains(boxes, text => text.Contains("While pressing the PTT button, power up the radio."));

                boxes = CloseBoxes(() => help.DropDownItems["m_helpAboutToolStripMenuItem"].PerformClick());
                Assert.Contains(boxes, text => text.Contains("Lightning") && text.Contains("2.2.7") && text.Contains("Copyright 2023"));
            }
        }

        [Fact]
        public void EventLogClearEmptiesTheLog()
        {
            Attach("flash:0");
            using (var form = Open())
            {
                Find<TextBox>(form, "m_file1TextBox").Text = Package("Portable", "a.jimage");
                Start(form);
                Assert.NotEmpty(Items(form, "m_eventLogListBox"));

                // Unlike the LightningLight test, the clear item is found by name.
                Find<ListBox>(form, "m_eventLogListBox").ContextMenuStrip.Items["m_eventLogClearToolStripMenuItem"].PerformClick();
                Assert.Empty(Items(form, "m_eventLogListBox"));
            }
        }

        [Fact]
        public void FlashModeRadioArrivalAndRemovalRerunDetection()
        {
            Attach("none");
            using (var form = Open())
                AssertFlashRadioArrivalAndRemovalRerunDetection(form);
        }
    
        [Fact]
        public void NetworkModeSavannaGoesToTheFipscomSide()
        {
            Attach("none");
            using (var form = Open())
            {
                // Field reads private fields by name; the FIPSCOM form and its CommManager are
                // what a Savanna device reaches.
                var fipscom = Field<Lightning.FipscommForm>(form, "m_fipscommForm");
                var manager = Field<CommonMirevel.Communications.CommManager>(fipscom, "m_commManager");
                var status = Find<StatusStrip>(form, "statusStrip1").Items["m_appToolStripStatusLabel"];

                // A Savanna arrival goes to the FIPSCOM side: its manager reports a supported
                // device, its cursor turns to wait and the status shows the network set-up text;
                // the removal below clears detection again.
                SendDeviceChange(form, DBT_DEVICEARRIVAL, SAVANNA_DEVICE_NAME);
                Assert.True(manager.IsSupportedDeviceFound());
                Assert.Equal(Cursors.WaitCursor, fipscom.Cursor);
                Assert.Equal("Setting up the plugged in device's network interface...", status.Text);

                SendDeviceChange(form, DBT_DEVICEREMOVECOMPLETE, SAVANNA_DEVICE_NAME);
                Assert.False(manager.IsSupportedDeviceFound());
            }
        }

        /// <summary>
        /// A network-mode Savanna arrives and the FIPSCOM page that Lightning built updates it with
        /// file until done; returns the boxes shown.
        /// </summary>
        static List<string> UpdateFipscom(Lightning.MainForm form, string file, Func<bool> done)
        {
            var fipscom = Field<Lightning.FipscommForm>(form, "m_fipscommForm");
            SendDeviceChange(form, DBT_DEVICEARRIVAL, SAVANNA_DEVICE_NAME);
            // Set addressing runs (and fails without WMI) half a second after the arrival.
            Pump(800);
            // The file is set only after the pause, then DoFlashFipscom starts the update and the
            // loop pumps every 50 ms until done returns true or 20000 ms pass, at most 400 pumps;
            // a timeout does not fail here, the caller's asserts do.
            fipscom.SetFileName(file);
            // Boxes raised at any point of the update, including while the loop pumps, are
            // collected.
            return CloseBoxes(() =>
            {
                fipscom.DoFlashFipscom();
                for (int waited = 0; waited < 20000 && !done(); waited += 50)
                    Pump(50);
            });
        }

        [Fact]
        public void FipscomPageUpdatesANetworkModeSavanna()
        {
            Attach("none");
            // using blocks unwind in reverse, so the form is disposed before the SavannaRadio.
            using (new SavannaRadio())
            using (var form = Open())
            {
                var status = Find<StatusStrip>(form, "statusStrip1").Items["m_appToolStripStatusLabel"];
                // The payload counts 0, 1, 2 and wraps at 256, so byte 256 is 0 again; 300 bytes
                // in all.
                string file = SavannaRadio.CaceFile(Enumerable.Range(0, 300).Select(i => (byte)i).ToArray());

                Assert.Empty(UpdateFipscom(form, file, () => status.Text == "Fipscom updated"));
                Assert.Equal("Fipscom updated", status.Text);
                // The progress bar maximum after this 300-byte file is 3.
                Assert.Equal(3, Field<ProgressBar>(Field<Lightning.FipscommForm>(form, "m_fipscommForm"), "m_downloadProgressBar").Maximum);
                Assert.Equal(0, form.GetReturnApplicationCode());

                // A file the radio refuses leaves the run incomplete.
                int incomplete = (int)Lightning.MainForm.Error.FIPSCOM_INCOMPLETE;
                // The same form and radio take a second update, this time waiting on the return
                // code since this run is expected to end incomplete.
                List<string> boxes = UpdateFipscom(form, SavannaRadio.CaceFile(new byte[300], r: new byte[32]), () => form.GetReturnApplicationCode() == incomplete);
                Assert.Contains(boxes, text => text.Contains("rejected"));
                Assert.Equal(incomplete, form.GetReturnApplicationCode());
            }
        }

        [Fact]
        public void FipscomPageReportsARadioThatStopsAnswering()
        {
            Attach("none");
            using (new SavannaRadio("--hang-up-after 2"))
            using (var form = Open())
            {
                int incomplete = (int)Lightning.MainForm.Error.FIPSCOM_INCOMPLETE;
                List<string> boxes = UpdateFipscom(form, SavannaRadio.CaceFile(new byte[400]), () => form.GetReturnApplicationCode() == incomplete);

                // The radio hung up, so the retried writes fail.
                Assert.Contains(boxes, text => text.Contains("A timeout occurred while writing data."));
                Assert.Equal(incomplete, form.GetReturnApplicationCode());
            }
        }

        [Fact]
        public void ClosingWhileWaitingResetsTheRadio()
        {
            // The shared assertion receives a factory so it opens the form itself.
            AssertClosingWhileWaitingResetsTheRadio(() => Open());
        }
    
        [Fact]
        public void BrowseRemembersTheFolderOfThePackage()
        {
            Attach("none");
            using (var form = Open())
            {
                string package = Package("Mobile", "a.jimage");
                // The dialog's file name is preset and the dialog is answered with Cancel, yet the
                // package's folder is still stored as DefaultFilePath.
                Field<OpenFileDialog>(form, "m_openFileDialog").FileName = package;
                CloseBoxes(() => Find<Button>(form, "m_file1BrowseButton").PerformClick(), DialogResult.Cancel);

                // Settings.Default is reached by reflection on the Lightning assembly and read
                // through the ApplicationSettingsBase indexer by setting name.
                var settings = (System.Configuration.ApplicationSettingsBase)typeof(Lightning.MainForm).Assembly.GetType("Lightning.Properties.Settings").GetProperty("Default").GetValue(null);
                Assert.Equal(Path.GetDirectoryName(package), settings["DefaultFilePath"]);
            }
        }
    }
}
