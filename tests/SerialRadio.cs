/*
 * Joins two pseudo-terminals with socat and, unless told not to, runs the serial radio executable
 * on the far end. Tests talk to Port while the radio logs what it receives to RecordLog. Records
 * reads that log, and Dispose stops both processes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Tests
{
    /// <summary>
    /// A pty pair (socat) with the stand-in serial radio (stubs/serial_radio) on its far end;
    /// Port is the near end, RecordLog the records the radio received.
    /// </summary>
    sealed class SerialRadio : IDisposable
    {
        readonly Process m_socat, m_radio;
        public readonly string Port, RecordLog;

        /// <summary>radio: false leaves the far end with no radio.</summary>
        public SerialRadio(string port = null, string arguments = "", bool radio = true)
        {
            string name = Guid.NewGuid().ToString("N");
            Port = port ?? Path.Combine(Path.GetTempPath(), name + "-near");
            string farEnd = Path.Combine(Path.GetTempPath(), name + "-far");
            RecordLog = Path.Combine(Path.GetTempPath(), name + ".log");

            // Each link option makes socat create a symlink at that path to one side of the pty
            // pair.
            m_socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + Port + " pty,raw,echo=0,link=" + farEnd) { UseShellExecute = false });
            // Polls for both links for up to about 2 s (100 × 20 ms) and carries on without an
            // error if they never appear.
            for (int i = 0; i < 100 && !(File.Exists(farEnd) && File.Exists(Port)); i++)
                Thread.Sleep(20);
            if (!radio)
                return;

            string root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(SerialRadio).Assembly.Location), "..", "..", ".."));
            m_radio = Process.Start(new ProcessStartInfo(Path.Combine(root, "stubs", "build", "serial_radio"), farEnd + " --log " + RecordLog + " " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // The radio must print exactly "ready" first, which shows it has opened the far end.
            if (m_radio.StandardOutput.ReadLine() != "ready")
                throw new InvalidOperationException("the stand-in serial radio did not start");
        }

        public string[] Records()
        {
            return File.ReadAllLines(RecordLog);
        }

        public void Dispose()
        {
            // m_radio is null when radio was false, hence the null checks; both processes are
            // killed before either is waited on.
            m_radio?.Kill();
            m_socat.Kill();
            m_radio?.WaitForExit();
            m_socat.WaitForExit();
        }
    }
}
