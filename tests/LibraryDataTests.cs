/*
 * Checks library code with no radio: RadioMessage layout and its parser, VersionInfo text formats,
 * AlignData raw-data round trips and truncated input, KeyMgmt system key files, GUIUtil helpers on
 * real WinForms controls, RadioOperation and ChannelChangeOperation command rotation, LogMessage
 * colours, the build-name popup and Comms packet framing. Inputs are built in memory or in a new
 * temporary folder. Tests that change static settings, MaxChannelNumber and the Rx colour, write a
 * fixed value back at the end. Parse is the shared step that turns raw bytes into a fresh
 * AlignData.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlignmentData;
using Common.GUI;
using Common.Keys;
using CommonMirevel;
using CommonMirevel.Communications;
using PeldeRo;
using Xunit;
using static Tests.FormDriver;

namespace Tests
{
    public class LibraryDataTests
    {
        [Fact]
        public void RadioMessageIsBuiltAndWalkedByTheParser()
        {
            RadioMessage message = new RadioMessage();
            message.CreateMessage(2);
            message.AddCommand(0x0011);
            message.AddParameter(0x01020304);
            message.AddCommand(0x0102);
            message.AddParameter(new byte[] { (byte)'h', (byte)'i' });

            // Two commands, each with one parameter, give 25 bytes; the expected bytes are checked
            // as two slices of 16 and 9, which together cover all 25.
            Assert.Equal(25, message.GetMessageSize());
            Assert.Equal(new byte[] { 1, 0, 2, 2, 25, 0, 0, 1, 0x11, 0x00, 1, 4, 4, 3, 2, 1 }, message.MessageData.Take(16));
            Assert.Equal(new byte[] { 2, 0x02, 0x01, 1, 5, 2, 0, (byte)'h', (byte)'i' }, message.MessageData.Skip(16).Take(9));
            // Command names and parameter texts are not translated: only the separator is left.
            Assert.Equal(" / ", RadioMessageParser.MessageString(message));
            // EncloseParameters only wraps the text in square brackets and leaves "1 2" itself as
            // it is.
            Assert.Equal("[1 2]", new RadioMessageParser().EncloseParameters("1 2"));
        }

        [Fact]
        public void VersionInfoFormatsEachField()
        {
            VersionInfo info = new VersionInfo();
            info.SoftwareVersionBuffer = new byte[] { 2, 10, 5 };
            // The first two bytes form one number high byte first, 0x0102 = 258, then 0,3 gives 3
            // and 0,4 gives 4, hence 258.3.4.
            info.DSPVersionBuffer = new byte[] { 0x01, 0x02, 0, 3, 0, 4 };
            // Read high byte first: 0x01,0x00 is 0x0100 = 256.
            info.PCBRevisionBuffer = new byte[] { 0x01, 0x00 };
            // The first two bytes are month and day; the last two form the year as one number,
            // high byte first.
            info.DateOfManufactureBuffer = new byte[] { 12, 31, 0x07, 0xE9 };
            // Each byte is printed in uppercase hex with no padding, joined by dots: 0x0A gives A
            // and 0xFF gives FF.
            info.FIPSCOMBootloaderDateCodeBuffer = new byte[] { 0x20, 0x23, 0x0A, 0xFF };
            info.BandEnumeration = VersionInfo.BAND_700_800_CODE;

            Assert.Equal("2.10.5", info.SWVersionString());
            Assert.Equal("258.3.4", info.DSPVersionString());
            Assert.Equal("256", info.PCBRevisionString());
            Assert.Equal("12/31/2025", info.DateOfManufactureString());
            Assert.Equal("20.23.A.FF", info.FIPSCOMBootloaderString());
            Assert.Equal("700/800 MHz", info.BandString());
            // 0x10 matches no band code, so BandString falls back to Unknown.
            info.BandEnumeration = 0x10;
            Assert.Equal("Unknown", info.BandString());
        }

        /// <summary>
        /// Sets RawData on a new AlignData and runs ParseRawData on it; the caller gets back the
        /// parsed object.
        /// </summary>
        static AlignData Parse(byte[] raw)
        {
            AlignData parsed = new AlignData();
            parsed.RawData = raw;
            parsed.ParseRawData();
            return parsed;
        }

        // One model for each radio type, whose band limits MakeRawData sets.
        [Theory]
        [InlineData("P150")] [InlineData("P400")] [InlineData("P500")] [InlineData("P800")]
        public void AlignmentDefaultsRoundTripThroughRawData(string model)
        {
            AlignData made = new AlignData();
            // Calls SetupDefaultP150File and the like by reflection; a model with no such method
            // makes GetMethod return null and the call throw.
            typeof(AlignData).GetMethod("SetupDefault" + model + "File").Invoke(made, null);
            made.MakeRawData();

            Assert.Equal(AlignData.DataLength(), made.RawData.Length);
            // The sum of all bytes, kept to 8 bits, must be 0, so the total is a multiple of 256:
            // bytes summing to 512 pass, 513 fail.
            Assert.Equal(0, made.RawData.Aggregate(0, (sum, b) => (sum + b) & 0xFF));

            // Parsing a copy means the later compare is between two separate arrays, not one array
            // against itself.
            AlignData parsed = Parse((byte[])made.RawData.Clone());
            parsed.MakeRawData();
            // Rebuilding from the parsed fields must give the same bytes, so parsing and building
            // undo each other for these defaults.
            Assert.Equal(made.RawData, parsed.RawData);
            // Two array fields are also compared directly, beyond the raw bytes.
            Assert.Equal(made.VCOModulationValues4.Data, parsed.VCOModulationValues4.Data);
            Assert.Equal(made.RssiScale.Data, parsed.RssiScale.Data);
        }

        [Fact]
        public void TruncatedOrAllZeroRecordEndsTheParse()
        {
            AlignData made = new AlignData();
            made.SetupDefaultP400File();
            made.MakeRawData();

            // Header (6), radio type record (5), crystal record (6): the low frequency record's
            // length then runs past the end.
            AlignData truncated = Parse(made.RawData.Take(6 + 5 + 6 + 4 + 2).ToArray());
            // The radio type record before the cut still parses, while the low frequency record,
            // only 6 of whose bytes are kept out of 23, stays empty.
            Assert.Equal(0x20, truncated.RadioType.Data);
            Assert.Equal(0, truncated.LowFrequencyInHz.DataLength);

            byte[] zeroed = (byte[])made.RawData.Clone();
            // Zeroes 4 bytes at 6 + 5 = 11, the start of the crystal record; the parse stops
            // there, so the radio type is set but the later high frequency record is empty.
            Array.Clear(zeroed, 6 + 5, 4);
            AlignData stopped = Parse(zeroed);
            Assert.Equal(0x20, stopped.RadioType.Data);
            Assert.Equal(0, stopped.HighFrequencyInHz.DataLength);
        }

        [Fact]
        public void SystemKeysAreCreatedReadAndLoaded()
        {
            // A new folder with a unique name, so LoadKeys sees only the four files written here.
            string folder = Path.Combine(Path.GetTempPath(), "keys-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // Of the IDs written, 120 and 150 lie between 100 and 200 and are loaded; 250 still
            // gets a file but is not loaded.
            KeyMgmt keys = new KeyMgmt(100, 200);
            Assert.True(keys.EasyCreateSystemKeyFile(150, 0xBEE01, Path.Combine(folder, "b.key")));
            Assert.True(keys.EasyCreateSystemKeyFile(120, 0xBEE02, Path.Combine(folder, "a.key")));
            Assert.True(keys.EasyCreateSystemKeyFile(250, 0xBEE03, Path.Combine(folder, "out.key")));
            // A .key file with no valid content; only 120 and 150 end up listed, so it is skipped.
            File.WriteAllText(Path.Combine(folder, "bad.key"), "not a key");

            uint systemID, wacnID;
            Assert.True(keys.EasyReadSystemKeyFile(out systemID, out wacnID, Path.Combine(folder, "b.key")));
            Assert.Equal(150u, systemID);
            Assert.Equal(0xBEE01u, wacnID);
            // The file does not start with the plain big-endian ID, 0,0,0,150.
            Assert.NotEqual(new byte[] { 0, 0, 0, 150 }, File.ReadAllBytes(Path.Combine(folder, "b.key")).Take(4));

            keys.LoadKeys(folder);
            // a.key holds 120, so this order matches both file name order and numeric order.
            Assert.Equal(new uint[] { 120, 150 }, keys.GetSystemIDList());
            Assert.True(keys.IsKeyPresent(150));
            Assert.False(keys.IsKeyPresent(250));
            Assert.Equal(0xBEE01u, keys.GetWACNID(150));
            // With a second argument, here 0, GetWACNID still returns the stored WACN.
            Assert.Equal(0xBEE02u, keys.GetWACNID(120, 0));
            // An ID that was not loaded gives 0.
            Assert.Equal(0u, keys.GetWACNID(250));
        }

        [Fact]
        public void GuiHelpersWorkOnRealControls()
        {
            using (Form form = new Form())
            {
                TabControl tabs = new TabControl();
                GroupBox group = new GroupBox();
                TextBox inner = new TextBox();
                group.Controls.Add(inner);
                TabPage page = new TabPage("Radio");
                page.Controls.Add(group);
                tabs.TabPages.Add(page);
                form.Controls.Add(tabs);

                GUIUtil.SetTabControlHeaderColor(form);
                Assert.Equal(TabDrawMode.OwnerDrawFixed, tabs.DrawMode);
                GUIUtil.SetGroupBoxHeaderColor(form, Color.Red);
                Assert.Equal(Color.Red, group.ForeColor);

                // Disables the innermost text box but leaves the GroupBox that holds it enabled.
                GUIUtil.EnableControl(form, false);
                Assert.False(inner.Enabled);
                Assert.True(group.Enabled);

                DataGridView grid = new DataGridView { AllowUserToAddRows = false };
                grid.Columns.Add("a", "a");
                grid.Columns.Add("b", "b");
                foreach (var row in new[] { new[] { "1", "x" }, new[] { "2", "y" }, new[] { "1", "z" } })
                    grid.Rows.Add(row);
                form.Controls.Add(grid);
                // Keys "1", "2", "1" in column 0 leave "2" then "1": the duplicate is dropped, the
                // remaining "1" comes after "2", and the header cells are numbered 1 and 2.
                GUIUtil.PurgeDataGridView(grid, 0, 0, true);
                Assert.Equal(new[] { "2", "1" }, grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value));
                Assert.Equal(new[] { "1", "2" }, grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.HeaderCell.Value));
                GUIUtil.EnableDataGridViewSort(grid, false);
                Assert.All(grid.Columns.Cast<DataGridViewColumn>(), c => Assert.Equal(DataGridViewColumnSortMode.NotSortable, c.SortMode));

                Label left = new Label(), right = new Label();
                // Left goes into Panel1, and right is docked to fill its panel.
                SplitContainer split = GUIUtil.AddSplitContainer(form, left, right, Orientation.Horizontal);
                Assert.Same(left, split.Panel1.Controls[0]);
                Assert.Equal(DockStyle.Fill, right.Dock);

                Control top = new Control { Location = new Point(10, 10), Size = new Size(50, 20) };
                Control below = new Control { Location = new Point(10, 40), Size = new Size(50, 30) };
                // Width is the shared 50; height runs from top's y of 10 to below's bottom at 40 +
                // 30 = 70, so 70 - 10 = 60.
                Assert.Equal(new Size(50, 60), GUIUtil.MakeVertOverlappingSize(top, below));
            }
        }

        [Fact]
        public void RadioOperationRotatesCommandsAndCounts()
        {
            RadioOperation operation = new RadioOperation("Test");
            RadioCommand first = new RadioCommand("First", 1), second = new RadioCommand("Second", 2);
            operation.AddCommand(first);
            operation.AddCommand(second);
            operation.SetCommandConfig("Second", new RadioCommandConfig(500, 500));

            // Commands rotate in the order added and wrap, so after Second comes First again.
            Assert.Same(first, operation.CurrentCommand());
            operation.NextCommand();
            Assert.Same(second, operation.CurrentCommand());
            operation.ResetCounter();
            // ResetCounter loads the current command's 500 ms config divided by TimerPeriod, e.g.
            // 5 ticks if TimerPeriod were 100.
            Assert.Equal(500 / RadioOperation.TimerPeriod, operation.Counter);
            operation.NextCommand();
            Assert.Same(first, operation.CurrentCommand());
            // A name that was never added throws an ArgumentException or a subclass of it.
            Assert.ThrowsAny<ArgumentException>(() => operation.SetCommandConfig("Missing", new RadioCommandConfig(1, 2)));

            ChannelChangeOperation change = new ChannelChangeOperation("Channel");
            change.AddCommand(new RadioCommand("Channel", 3, 0));
            ChannelChangeOperation.MaxChannelNumber = 3;
            // With MaxChannelNumber at 3, 200 NextCommand calls must give 1, 2 and 3, each at
            // least once, and nothing else, 0 included.
            int[] channels = Enumerable.Range(0, 200).Select(i => { change.NextCommand(); return change.CurrentCommand().Parameter; }).ToArray();
            Assert.Equal(new[] { 1, 2, 3 }, channels.Distinct().OrderBy(c => c));
            // MaxChannelNumber is static, so a fixed value is written back for the other tests.
            ChannelChangeOperation.MaxChannelNumber = 16;
        }

        [Fact]
        public void LogMessagesKeepTheirColours()
        {
            Assert.Equal(Color.Blue, new LogMessage(LogMessageType.Tx, "sent").TextColor());
            Assert.Equal(Color.Green, new LogMessage("event").TextColor());
            LogMessage error = new LogMessage(LogMessageType.Error);
            error.AddMessage("one");
            error.AddMessage("two");
            Assert.Equal(new[] { "one", "two" }, error.MessageList.Cast<string>());

            // SetTextColor is static and affects every later Rx message, so the test sets a colour
            // again afterwards.
            LogMessage.SetTextColor(LogMessageType.Rx, Color.Purple);
            Assert.Equal(Color.Purple, new LogMessage(LogMessageType.Rx).TextColor());
            LogMessage.SetTextColor(LogMessageType.Rx, Color.DarkOrange);
        }

        [Fact]
        public void BuildNamePopupNeedsANameAndCancelHides()
        {
            using (var popup = new Lightning.CustomPopupWithTextField())
            {
                popup.Show();
                // OK with an empty name is expected to bring up a box asking for a build name
                // while the popup stays shown.
                var boxes = CloseBoxes(() => popup.m_OKButton.PerformClick());
                Assert.Contains(boxes, text => text.Contains("Please specify a build name"));
                Assert.True(popup.Visible);

                popup.m_applicationBuildNameTextBox.Text = "Release 1";
                popup.m_OKButton.PerformClick();
                Assert.False(popup.Visible);
                // OK with a name hides the popup and leaves canceled false; Cancel hides it and
                // sets canceled.
                Assert.False(popup.canceled);

                popup.Show();
                popup.m_cancel.PerformClick();
                Assert.False(popup.Visible);
                Assert.True(popup.canceled);
            }
        }

        [Fact]
        public void FramingEscapesDelimitersAndEndsWithTheChecksum()
        {
            Comms comms = new Comms();
            // The frame is 0x80, the data, a checksum and 0x81; the checksum makes the byte sum 0
            // modulo 256: 0x01 + 0x02 = 3 and 0x100 - 3 = 0xFD.
            Assert.Equal(new byte[] { 0x80, 0x01, 0x02, 0xFD, 0x81 }, comms.FrameMessageBuffer(new byte[] { 0x01, 0x02 }));
            // Each of 0x80, 0x81 and 0x82 in the data goes out as 0x82 followed by 0x00, 0x01 or
            // 0x02; the checksum uses the unescaped bytes: 0x80 + 0x81 + 0x82 = 0x183, low byte
            // 0x83, and 0x100 - 0x83 = 0x7D.
            Assert.Equal(new byte[] { 0x80, 0x82, 0x00, 0x82, 0x01, 0x82, 0x02, 0x7D, 0x81 }, comms.FrameMessageBuffer(new byte[] { 0x80, 0x81, 0x82 }));
        }
    }
}
