/*
 * Exercises the radio communication classes directly, without a form: RadioInterface over a serial
 * line to a SerialRadio, the HEX transfer to a bootloader, QuavitecComms finding its port through
 * the registry, the simulated response mode and the USB path with JayhawkComms. The test class is
 * its own ICommsCallbacks, so replies and errors land in m_received and m_errors, which each test
 * waits on with WaitFor and then checks. In these tests a reply's context is the request's raised
 * by 16.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using CommonMirevel.Communications;
using Microsoft.Win32;
using PeldeRo;
using Xunit;
using static Tests.FormDriver;

namespace Tests
{
    public class RadioLinkTests : ICommsCallbacks
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so both lists start empty every time.
        /// </summary>
        readonly List<RadioMessage> m_received = new List<RadioMessage>();
        readonly List<string> m_errors = new List<string>();

        public void MessageReceived(RadioMessage message)
        {
            // Additions to either list from MessageReceived happen under a lock on m_received.
            lock (m_received)
            {
                if (message.ExceptionThrown)
                    m_errors.Add(message.ExceptionMessage);
                else if (!message.SendHexFile)
                    m_received.Add(new RadioMessage { MessageData = (byte[])message.MessageData.Clone() });
                else
                    m_received.Add(message);
            }
        }

        public void RadioException(string message)
        {
            m_errors.Add(message);
        }

        static RadioMessage LongMessage(byte context, int parameterSize, byte fill = 0)
        {
            RadioMessage message = new RadioMessage();
            message.CreateMessage(context);
            message.AddCommand(0x0010);
            // Parameter bytes are i times 7 truncated to a byte, so i = 40 gives 280, stored as
            // 24; with a nonzero fill, every byte after index 120 becomes the fill.
            message.AddParameter(Enumerable.Range(0, parameterSize).Select(i => fill != 0 && i > 120 ? fill : (byte)(i * 7)).ToArray());
            // The size field is written from the computed size once all parts are added.
            message.SetMessageSize(message.GetMessageSize());
            return message;
        }

        static void WaitFor(Func<bool> condition, int milliseconds = 10000)
        {
            // Polls every 20 ms until the condition holds or the time runs out; a timeout is not
            // an error here, the asserts that follow report it.
            for (int waited = 0; !condition() && waited < milliseconds; waited += 20)
                Thread.Sleep(20);
        }

        [Theory]
        [InlineData("", 0)]
        [InlineData("--corrupt-first", 0)]
        [InlineData("", 0xC0)]
        public void Rs232MessageLongerThanAPacketIsAnsweredThroughTheCallback(string lineNoise, byte escapedFill)
        {
            using (SerialRadio radio = new SerialRadio(arguments: lineNoise))
            {
                RadioInterface radioInterface = new RadioInterface(MessageReceived);
                Assert.True(radioInterface.Connect(radio.Port, true));
                // An escaped fill makes the reply's second packet longer than its first.
                RadioMessage message = LongMessage(3, 200, escapedFill);
                byte[] sent = (byte[])message.MessageData.Clone();

                radioInterface.SendMessage(message);
                WaitFor(() => m_received.Count > 0);
                radioInterface.Disconnect();

                Assert.Empty(m_errors);
                RadioMessage reply = m_received.Single();
                // The reply's context byte is the request's 3 plus 16, that is 19.
                Assert.Equal(3 + 16, reply.MessageData[2]);
                // Every byte except index 2 must match the request, so the long message came back
                // intact across packets.
                Assert.Equal(sent.Take(2).Concat(sent.Skip(3)), reply.MessageData.Take(2).Concat(reply.MessageData.Skip(3)));
                // With line noise the radio records exactly one NAK 01; otherwise it records
                // nothing.
                Assert.Equal(lineNoise == "" ? new string[0] : new[] { "NAK 01" }, radio.Records());
            }
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void HexFileReachesTheBootloaderRecordByRecord(int protocol)
        {
            string hexFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".hex");
            // Six Intel HEX records: three data records, an extended linear address record of type
            // 04, one more data record and the end-of-file record of type 01.
            File.WriteAllLines(hexFile, new[] {
                ":10000000000102030405060708090A0B0C0D0E0F78",
                ":10001000101112131415161718191A1B1C1D1E1F68",
                ":10002000202122232425262728292A2B2C2D2E2F58",
                ":020000040001F9",
                ":10000000303132333435363738393A3B3C3D3E3F78",
                ":00000001FF" });
            using (SerialRadio radio = new SerialRadio())
            {
                RadioInterface radioInterface = new RadioInterface(MessageReceived);
                Assert.True(radioInterface.Connect(radio.Port, true));
                Assert.True(radioInterface.SendHexFile(hexFile, 4, protocol));

                // Waits first for the end-of-file record to reach the radio, then for a progress
                // report counting all six records.
                WaitFor(() => File.Exists(radio.RecordLog) && radio.Records().Contains("0000 01"));
                WaitFor(() => m_received.Count > 1 && m_received.Last().HexRecordsComplete >= 6, 2000);
                radioInterface.Disconnect();

                Assert.Empty(m_errors);
                // Each record is logged as its four-digit address and record type, in the order
                // sent.
                Assert.Equal(new[] { "0000 00", "0010 00", "0020 00", "0000 04", "0000 00", "0000 01" }, radio.Records());
                Assert.Equal(6, m_received.Last().TotalHexRecords);
            }
        }

        [Fact]
        public void QuavitecFindsTheRadiosPortByModelName()
        {
            // Random.Next's upper bound is exclusive, so the port number is 50 to 98.
            string port = "/dev/ttyUSB" + new Random().Next(50, 99);
            // Mono keeps its emulated registry under MONO_REGISTRY_PATH, so the key below lands in
            // a fresh folder.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "registry-" + Guid.NewGuid().ToString("N")));
            // The FriendlyName carries the port in parentheses after the model name.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"System\CurrentControlSet\Enum\USB\VID_2B5E&PID_0102\5&1"))
                key.SetValue("FriendlyName", "KNG-P150 (" + port + ")");

            QuavitecComms quavitec = new QuavitecComms(this);
            // Connect fails while no radio is on that port, although the registry entry exists.
            Assert.False(quavitec.Connect());
            using (new SerialRadio(port))
            {
                Assert.True(quavitec.Connect());
                Assert.True(quavitec.IsConnected);
                quavitec.Disconnect();
            }
        }

        [Fact]
        public void SimulatedResponseEchoesTheMessageWithItsContextRaised()
        {
            RadioInterface radioInterface = new RadioInterface(MessageReceived);
            radioInterface.SetOperationMode(RadioInterface.OperationMode.SimulateResponseMessage);
            radioInterface.SendMessage(LongMessage(2, 10));

            // The simulated reply raises context 2 to 18.
            Assert.Equal(2 + 16, m_received.Single().Context);

            // A HEX transfer is answered by the simulation too, with no bootloader on the line.
            string hexFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".hex");
            File.WriteAllLines(hexFile, new[] { ":10010000000102030405060708090A0B0C0D0E0F77", ":00000001FF" });
            // With radio: false nothing answers on the line, so both HEX records are acknowledged
            // by the simulation alone.
            using (SerialRadio line = new SerialRadio(radio: false))
            {
                Assert.True(radioInterface.Connect(line.Port, true));
                Assert.True(radioInterface.SendHexFile(hexFile, 4, 2));
                WaitFor(() => m_received.Last().HexRecordsComplete == 2, 3000);
                radioInterface.Disconnect();
            }
            Assert.Empty(m_errors);
            Assert.Equal(2, m_received.Last().HexRecordsComplete);
        }

        [Fact]
        public void MirevelUsbModeAndJayhawkCommsExchangeAMessageWithTheJayhawk()
        {
            Attach("jayhawk");
            RadioInterface radioInterface = new RadioInterface(MessageReceived);
            radioInterface.ComMode = RadioInterface.CommunicationsMode.MIREVEL_USB;
            Assert.True(radioInterface.Connect());
            RadioMessage message = LongMessage(5, 40);
            byte[] sent = (byte[])message.MessageData.Clone();
            radioInterface.SendMessage(message);
            radioInterface.Disconnect();
            // In MIREVEL_USB mode the reply equals the sent bytes exactly.
            Assert.Equal(sent, m_received.Single().MessageData);

            JayhawkComms jayhawk = new JayhawkComms(this);
            Assert.True(jayhawk.Connect());
            jayhawk.Send(LongMessage(6, 20));
            WaitFor(() => m_received.Count > 1);
            jayhawk.Disconnect();
            // The second message carries 20 parameter bytes fewer than the first's 40, so its
            // reply is sent.Length - 20 long, and byte 4 holds that same length.
            Assert.Equal(sent.Length - 20, m_received.Last().MessageData[4]);
            Assert.Equal(sent.Length - 20, m_received.Last().MessageData.Length);
            Assert.Equal(6, m_received.Last().MessageData[2]);
            // The spec is set back to "none" for the tests that follow.
            Attach("none");
        }
    }
}
