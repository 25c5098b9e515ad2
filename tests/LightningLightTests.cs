/*
 * Drives the LightningLight flashing form through its window controls, using the shared FormDriver
 * helpers to attach a device spec, pump messages, find controls by name and collect message box
 * texts. Each test calls Attach first, then either opens the form shown and pumped through Open or
 * runs it modally with Application.Run for a command-line argument. Results are read from the
 * folder Attach returns, from GetReturnApplicationCode and from the event log list. NoDriverTests
 * repeats start-up in a separate application domain whose folder lacks the USB driver library, so
 * the warning for that case can be seen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static Tests.FormDriver;

namespace Tests
{
    public class LightningLightTests
    {
        /// <summary>
        /// Show followed by Pump lets the form's start-up handling run before a test reads its
        /// controls; the caller disposes the form through its using block.
        /// </summary>
        static LightningLight.MainForm Open(params string[] args)
        {
            LightningLight.MainForm form = new LightningLight.MainForm(new List<string>(args));
            form.Show();
            Pump();
            return form;
        }

        /// <summary>
        /// List items are either plain strings or objects whose public "display" property is read
        /// by reflection; an item without that property makes GetProperty return null and the
        /// lambda throw.
        /// </summary>
        static string[] Items(Control form, string listName)
        {
            return Find<ListBox>(form, listName).Items.Cast<object>().Select(item => item is string ? (string)item : (string)item.GetType().GetProperty("display").GetValue(item)).ToArray();
        }

        [Fact]
        public void BuildsAreListedMergedAndShowTheirFiles()
        {
            Attach("none");
            using (var form = Open())
            {
                // The test does not fix the listing order, so the labels are sorted before
                // comparing.
                Assert.Equal(new[] { "Mobile - 5.6.0", "Portable - 5.6.0", "Portable-G2 - 5.6.0" }, Items(form, "m_buildsListBox").OrderBy(s => s));
                ListBox builds = Find<ListBox>(form, "m_buildsListBox");
                // The index is looked up from the displayed labels, so a changed label format
                // gives IndexOf -1, which clears the selection instead of setting it.
                builds.SelectedIndex = Items(form, "m_buildsListBox").ToList().IndexOf("Portable - 5.6.0");
                // Selecting a build alone fills the file list and target box; no button is
                // pressed.
                Assert.Equal(new[] { "app.jimage", "boot.jimage" }, Items(form, "m_filesToFlashListBox"));
                Assert.Equal("Portable", Find<TextBox>(form, "m_targetTextBox").Text);
                Assert.EndsWith("7.1", Find<Label>(form, "m_neoVisionVersionLabel").Text);
                // With the "none" spec, Start stays disabled although a build is selected.
                Assert.False(Find<Button>(form, "m_startButton").Enabled);
            }
        }

        [Fact]
        public void StartFlashesTheBuildOfTheAttachedRadio()
        {
            // Attach returns a folder; the files found in it afterwards are the ones the form
            // flashed.
            string flashed = Attach("flash:0");
            using (var form = Open())
            {
                Assert.Equal(new[] { "Portable - 5.6.0" }, Items(form, "m_buildsListBox"));
                Find<Button>(form, "m_startButton").PerformClick();

                // The folder is read straight after the click with no waiting, so the flash has
                // finished by the time PerformClick returns.
                Assert.Equal(new[] { "app.jimage", "boot.jimage" }, Directory.GetFiles(flashed).Select(Path.GetFileName).OrderBy(s => s));
                Assert.Equal(0, form.GetReturnApplicationCode());
                Assert.Contains(Items(form, "m_eventLogListBox"), line => line.Contains("boot.jimage] was successfully flashed"));
            }
        }

        [Fact]
        public void DownloadArgumentFlashesClosesAndReturnsTheCode()
        {
            string flashed = Attach("flash:1");
            // Application.Run returns only once the form closes, so reaching the asserts shows
            // that the "download" argument flashes and then closes the form by itself.
            var form = new LightningLight.MainForm(new List<string> { "download" });
            Application.Run(form);

            Assert.Equal(new[] { "app.jimage" }, Directory.GetFiles(flashed).Select(Path.GetFileName));
            Assert.Equal(0, form.GetReturnApplicationCode());
        }

        [Fact]
        public void RadioOfAnotherTypeIsRefusedAsIncompatible()
        {
            string flashed = Attach("flash:5");
            var form = new LightningLight.MainForm(new List<string> { "download" });
            // CloseBoxes returns the texts of the boxes shown while the modal run lasts, so the
            // refusal message can be checked after Run returns.
            List<string> boxes = CloseBoxes(() => Application.Run(form));

            Assert.Contains(boxes, text => text.Contains("The attached radio/device is not a "));
            // The refusal ends with return code 3 and nothing written to the folder.
            Assert.Equal(3, form.GetReturnApplicationCode());
            Assert.Empty(Directory.GetFiles(flashed));
        }

        [Fact]
        public void AutoWriteFlashesTheNextRadioWithTheBuildOfItsType()
        {
            Attach("flash:0");
            using (var form = Open())
            {
                CheckBox autoWrite = Find<CheckBox>(form, "m_autoWriteCheckbox");
                // Auto-write must be enabled while the plain build list is shown.
                Assert.True(autoWrite.Enabled);
                autoWrite.Checked = true;
                Find<Button>(form, "m_startButton").PerformClick();

                // The second spec is attached after the first flash and only an arrival message is
                // sent, with no second click, so only the auto-write path can flash this radio.
                string flashed = Attach("flash:1");
                SendDeviceChange(form, DBT_DEVICEARRIVAL, FLASH_DEVICE_NAME);

                string image = Path.Combine(flashed, "app.jimage");
                Assert.True(File.Exists(image));
                Assert.Equal(3, File.ReadAllBytes(image)[0]);
                Assert.Equal(0, form.GetReturnApplicationCode());
            }
        }

        [Fact]
        public void LegacyG2OptionOffersPortableG2BuildsToAPortable()
        {
            Attach("flash:0");
            using (var form = Open())
            {
                // The legacy option is reached by position, the first drop-down item of the first
                // menu, so reordering the menu breaks this test.
                ToolStripMenuItem legacy = (ToolStripMenuItem)Find<MenuStrip>(form, "menuStrip1").Items[0];
                ((ToolStripMenuItem)legacy.DropDownItems[0]).PerformClick();

                Assert.Equal(new[] { "Portable - 5.6.0", "Portable-G2 - 5.6.0" }, Items(form, "m_buildsListBox").OrderBy(s => s));
                // Once the extra Portable-G2 builds are offered, auto-write is disabled.
                Assert.False(Find<CheckBox>(form, "m_autoWriteCheckbox").Enabled);
            }
        }

        [Fact]
        public void HelpArgumentPrintsUsageAndWaitsForEnter()
        {
            Attach("none");
            // The console streams are swapped for the run and restored in the finally block, so a
            // failing run cannot leave later tests writing into this StringWriter.
            TextReader stdin = Console.In;
            TextWriter stdout = Console.Out;
            StringWriter output = new StringWriter();
            // A single newline is queued as input so the wait after the usage text returns and
            // Application.Run can finish.
            Console.SetIn(new StringReader(Environment.NewLine));
            Console.SetOut(output);
            try
            {
                Application.Run(new LightningLight.MainForm(new List<string> { "help" }));
            }
            finally
            {
                Console.SetIn(stdin);
                Console.SetOut(stdout);
            }

            Assert.Contains("download:  Download the file(s) embedded in the exe", output.ToString());
            Assert.Contains("Press any key to continue...", output.ToString());
        }

        [Fact]
        public void StopDuringTheFirstFileLeavesTheFlashIncomplete()
        {
            string flashed = Attach("flash:0");
            using (var form = Open())
            {
                // The stop is armed before Start, so the run is cut off during the first file:
                // app.jimage appears in the folder, boot.jimage does not, and the code is 2.
                StopOnFirstProgress(form);
                Find<Button>(form, "m_startButton").PerformClick();

                Assert.Equal(new[] { "app.jimage" }, Directory.GetFiles(flashed).Select(Path.GetFileName));
                Assert.Equal(2, form.GetReturnApplicationCode());
            }
        }

        [Fact]
        public void ClosingWhileWaitingResetsTheRadio()
        {
            AssertClosingWhileWaitingResetsTheRadio(() => Open());
        }

        [Fact]
        public void DeviceArrivalAndRemovalRerunDetection()
        {
            Attach("none");
            using (var form = Open())
                AssertFlashRadioArrivalAndRemovalRerunDetection(form);
        }

        [Fact]
        public void EventLogClearEmptiesTheLog()
        {
            Attach("flash:0");
            using (var form = Open())
            {
                Find<Button>(form, "m_startButton").PerformClick();
                Assert.NotEmpty(Items(form, "m_eventLogListBox"));

                // The clear command is the first context-menu item, taken by position.
                Find<ListBox>(form, "m_eventLogListBox").ContextMenuStrip.Items[0].PerformClick();
                Assert.Empty(Items(form, "m_eventLogListBox"));
            }
        }
    }
}

namespace Tests
{
    /// <summary>
    /// Runs LightningLight in an application domain whose folder holds everything but the USB
    /// driver library.
    /// </summary>
    public class NoDriverTests
    {
        /// <summary>
        /// Derives from MarshalByRefObject so the test domain holds a proxy and StartLightningLight
        /// runs inside the other domain; only the string array crosses back.
        /// </summary>
        public class Runner : MarshalByRefObject
        {
            public string[] StartLightningLight()
            {
                // The form is built and disposed without being shown, so only boxes raised during
                // construction are collected.
                return FormDriver.CloseBoxes(() => new LightningLight.MainForm(new List<string>()).Dispose()).ToArray();
            }
        }

        [Fact]
        public void MissingDriverLibraryWarnsThatTheDriverIsNotInstalled()
        {
            string folder = Path.Combine(Path.GetTempPath(), "no-driver-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // Every file of the test output folder except the driver library is copied, so the new
            // domain finds the same assemblies but not that library.
            foreach (string file in Directory.GetFiles(Path.GetDirectoryName(typeof(Runner).Assembly.Location)).Where(f => !f.EndsWith("libSavannaFlashDLL.so")))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));

            // The domain is left loaded: under Mono, unloading it aborts its threads, which can take the test host down.
            AppDomain domain = AppDomain.CreateDomain("no-driver", null, new AppDomainSetup { ApplicationBase = folder });
            // Tests.dll is loaded from the copied folder, so Runner and LightningLight resolve
            // their files against that folder rather than the test host's.
            var runner = (Runner)domain.CreateInstanceFromAndUnwrap(Path.Combine(folder, "Tests.dll"), typeof(Runner).FullName);
            Assert.Contains(runner.StartLightningLight(), text => text.Contains("It is likely that the MIREVEL USB Flash driver has not been installed."));
        }
    }
}
