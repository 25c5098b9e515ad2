/*
 * Drives CommManager, RadioComms, SavannaComms and SavannaCommsIO to check FIPSCOM updates, flash
 * file classification, framed messages with packet monitoring, reporting of failed writes, and set
 * addressing. The Update helper puts one manager on a throwaway Form, records the progress start
 * value and each progress value, and signals when the progress end event fires. Its Run connects,
 * starts the FIPSCOM download, waits for that signal, disconnects and returns the failure reason,
 * or null on success. Tests that talk to a device wrap their work in a SavannaRadio, which is
 * disposed last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CommonMirevel.Communications;
using CommonMirevel.Communications.MirevelUSB;
using Xunit;

namespace Tests
{
    public class CommManagerTests
    {
        /// <summary>A FIPSCOM update run on CommManager alone.</summary>
        sealed class Update : IDisposable
        {
            public readonly Form Form = new Form();
            public readonly CommManager Manager;
            public readonly List<int> Progress = new List<int>();
            /// <summary>
            /// Stays -1 until the progress start event reports a maximum, so a test can tell
            /// whether that event fired.
            /// </summary>
            public int Maximum = -1;
            /// <summary>
            /// Set by the progress end event and never cleared by the helper, so a second Run on
            /// the same helper needs a Reset first.
            /// </summary>
            public readonly ManualResetEvent Ended = new ManualResetEvent(false);

            public Update()
            {
                Manager = new CommManager(Form);
                Manager.OnProgressStartEvent += (s, e) => Maximum = e.MaxValue;
                Manager.OnProgressEvent += (s, e) => Progress.Add(e.ProgressValue);
                Manager.OnProgressEndEvent += (s, e) => Ended.Set();
                Manager.SetCommDeviceType(USBDevice.DeviceType.SAVANNA);
                // Set addressing runs (and fails without WMI) half a second after the type is set.
                Thread.Sleep(800);
            }

            /// <summary>
            /// Asserts that Connect succeeds and that the end event arrives, then returns null on
            /// success or the reason IsFipscomUpdateSuccess gives.
            /// </summary>
            public string Run(string file)
            {
                Assert.True(Manager.Connect());
                Manager.StartTransfer(CommManager.Transfer.FIPSCOMM_DOWNLOAD, file, null);
                // The 20 second cap makes a run that never ends fail the test instead of hanging
                // it.
                Assert.True(Ended.WaitOne(20000));
                Manager.Disconnect();
                string reason = null;
                return Manager.IsFipscomUpdateSuccess(ref reason) ? null : reason;
            }

            public void Dispose()
            {
                // Disconnects again, so a test that fails between Connect and Disconnect still
                // disconnects.
                Manager.Disconnect();
                Form.Dispose();
            }
        }

        [Fact]
        public void LegacyFileIsUpdatedBlockByBlockWithProgress()
        {
            // The radio is created before the Update and disposed after it, because nested using
            // blocks dispose in reverse order.
            using (new SavannaRadio())
            using (Update update = new Update())
            {
                Assert.Null(update.Run(SavannaRadio.LegacyFile(16 * 1024)));
                // Expects a maximum of 128, then one progress event per step valued 1 through 128
                // in order; a skipped or repeated step fails the sequence compare.
                Assert.Equal(128, update.Maximum);
                Assert.Equal(Enumerable.Range(1, 128), update.Progress);
            }
        }

        [Fact]
        public void ReportFlashFileTypeTellsEachKind()
        {
            using (Form form = new Form())
            {
                CommManager manager = new CommManager(form);
                // Needs no radio: CACE is told apart from legacy files, legacy files are sorted by
                // size into 16 KB and 32 KB, and any other size such as 1000 bytes, or a path that
                // does not exist, is UNKNOWN.
                Assert.Equal(FlashFileType.CACE, manager.ReportFlashFileType(SavannaRadio.CaceFile(new byte[] { 1, 2, 3 })));
                Assert.Equal(FlashFileType.LEGACY_16K, manager.ReportFlashFileType(SavannaRadio.LegacyFile(16 * 1024)));
                Assert.Equal(FlashFileType.LEGACY_32K, manager.ReportFlashFileType(SavannaRadio.LegacyFile(32 * 1024)));
                Assert.Equal(FlashFileType.UNKNOWN, manager.ReportFlashFileType(SavannaRadio.LegacyFile(1000)));
                Assert.Equal(FlashFileType.UNKNOWN, manager.ReportFlashFileType("/nonexistent.bkf"));
            }
        }

        [Fact]
        public void FileThatDoesNotCheckOutIsRefusedWithTheReason()
        {
            // 200 payload bytes of i * 3 cut to a byte, so the pattern wraps: i = 85 gives 255, i
            // = 86 gives 258 - 256 = 2.
            byte[] data = Enumerable.Range(0, 200).Select(i => (byte)(i * 3)).ToArray();
            using (new SavannaRadio())
            using (Update update = new Update())
            {
                // A 32-byte array in place of the header hash is refused as not a valid update,
                // while a replaced r is refused as a bad signature, so the two checks give
                // different reasons.
                Assert.Equal("the file is not a valid FIPSCOM update", update.Run(SavannaRadio.CaceFile(data, headerHash: new byte[32])));

                // Ended is still set from the first run; without the reset the second WaitOne
                // would return at once.
                update.Ended.Reset();
                Assert.Equal("the radio rejected the file's signature", update.Run(SavannaRadio.CaceFile(data, r: new byte[32])));
            }
        }

        [Fact]
        public void SavannaLinkSendsAFramedMessageAndMonitorsTheTraffic()
        {
            using (SavannaRadio savanna = new SavannaRadio())
            {
                // Two RadioComms connect to the same radio: radio sends and takes replies, while
                // monitor only sees the traffic once packet monitoring is turned on.
                RadioComms radio = new RadioComms(), monitor = new RadioComms();
                List<byte[]> replies = new List<byte[]>(), monitored = new List<byte[]>();
                // Each handler stores a copy, and the lock keeps the handler and the polling loop
                // from touching a list together.
                radio.OnMessageReceivedEvent += (s, e) => { lock (replies) replies.Add((byte[])e.Message.MessageData.Clone()); };
                monitor.OnMessageReceivedEvent += (s, e) => { lock (monitored) monitored.Add((byte[])e.Message.MessageData.Clone()); };
                foreach (RadioComms comms in new[] { radio, monitor })
                {
                    // Turned off so that Connect does not begin set addressing on either link.
                    comms.SetSavannaSetAddressOnConnect(false);
                    comms.SetCommDeviceType(USBDevice.DeviceType.SAVANNA);
                    Assert.Equal("Savanna", comms.ToString());
                    Assert.True(comms.Connect());
                }
                monitor.SetMonitorPackets(true);
                Thread.Sleep(200);

                // Carries 0x80, 0x81 and 0x82, the bytes that framing escapes, so the round trip
                // covers escaping and unescaping.
                byte[] message = { 0x05, 0x80, 0x81, 0x82, 0x10 };
                radio.Send(new PeldeRo.RadioMessage { MessageData = (byte[])message.Clone() });
                // Polls at most 100 × 50 ms = 5 s, until both a reply and a monitored copy have
                // arrived.
                for (int i = 0; i < 100 && (replies.Count == 0 || monitored.Count == 0); i++)
                    Thread.Sleep(50);

                // Single also fails when more than one message came back, so a duplicate shows.
                Assert.Equal(message, replies.Single());
                Assert.Equal(message, monitored.Single());

                // The radio goes away: a write that fails is reported, also on a link with no
                // timeout listener (the monitor's main connection is closed while it monitors).
                List<bool> timeouts = new List<bool>();
                // IsRead is false for a write timeout, which the loop below waits for.
                radio.OnCommTimeoutEvent += (s, e) => { lock (timeouts) timeouts.Add(e.IsRead); };
                savanna.Dispose();
                // At most 50 rounds of 100 ms, ending at the first write timeout; the monitor
                // keeps sending too, and an exception from it would fail the test.
                for (int i = 0; i < 50 && !timeouts.Contains(false); i++)
                {
                    radio.Send(new PeldeRo.RadioMessage { MessageData = (byte[])message.Clone(), IsResponseExpected = false });
                    monitor.Send(new PeldeRo.RadioMessage { MessageData = (byte[])message.Clone(), IsResponseExpected = false });
                    Thread.Sleep(100);
                }
                Assert.Contains(false, timeouts);
                radio.Disconnect();
                monitor.Disconnect();
            }
        }

        [Fact]
        public void SetAddressingWithoutWmiFailsCleanly()
        {
            // Starts at 0, so the later check proves the error delegate ran with a nonzero code.
            uint errorCode = 0;
            SavannaComms comms = new SavannaComms(new RadioComms());
            comms.SetDelegatesForSetAddressing(null, null, code => errorCode = code);

            // Expected to return false and pass an error code to the third delegate, the only one
            // given.
            Assert.False(comms.SetAddressing(true));
            Assert.NotEqual(0u, errorCode);
        }

        [Fact]
        public void MonitoringWithNoRadioFailsCleanly()
        {
            SavannaCommsIO io = new SavannaCommsIO();
            bool isByteRead;

            // With no radio, StartMonitoring returns false and GetMonitorByte still returns,
            // reporting no byte read.
            Assert.False(io.StartMonitoring());
            io.GetMonitorByte(out isByteRead);
            Assert.False(isByteRead);
        }

        [Fact]
        public void LeavingSavannaForJayhawkResetsAddressingAndCancelsTheTimer()
        {
            List<bool> starts = new List<bool>();
            RadioComms comms = new RadioComms();
            // The first delegate records the argument of each start; the second does nothing.
            comms.SetSavannaSetAddressingDelegates(reconfigures => { lock (starts) starts.Add(reconfigures); }, () => { });
            comms.SetCommDeviceType(USBDevice.DeviceType.SAVANNA);
            // Switches before the half-second timer fires; the sleep outlasts it, so a timer still
            // armed would record one more start.
            comms.SetCommDeviceType(USBDevice.DeviceType.JAYHAWK);
            Thread.Sleep(800);

            // Exactly one start, with false; a second entry would mean the timer fired after the
            // switch.
            Assert.Equal(new[] { false }, starts);
        }
    }
}
