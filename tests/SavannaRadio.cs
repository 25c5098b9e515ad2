/*
 * Starts the Savanna radio executable from the build tree for a test's lifetime and writes
 * temporary .bkf firmware files for it. The constructor returns only once the process has printed
 * a line. CaceFile writes a 100-byte binary header followed by Intel HEX text built by HexRecord,
 * and LegacyFile writes raw bytes. Callers must delete the returned files.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Tests
{
    /// <summary>Runs the stand-in Savanna radio (stubs/savanna_radio) on 127.0.0.1:65535.</summary>
    sealed class SavannaRadio : IDisposable
    {
        readonly Process m_process;

        public SavannaRadio(string arguments = "")
        {
            // Climbs three directories up from the test assembly's folder to reach the repository
            // root that holds stubs/build.
            string root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(SavannaRadio).Assembly.Location), "..", "..", ".."));
            m_process = Process.Start(new ProcessStartInfo(Path.Combine(root, "stubs", "build", "savanna_radio"), arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // A null line means the process closed its output without printing anything.
            if (m_process.StandardOutput.ReadLine() == null)
                throw new InvalidOperationException("the stand-in radio did not start");
        }

        public void Dispose()
        {
            // Killing an already exited process is skipped, but WaitForExit still runs so the
            // process is fully reaped.
            if (!m_process.HasExited)
                m_process.Kill();
            m_process.WaitForExit();
        }

        /// <summary>
        /// A C-ACE file: 4 bytes, r (the SHA-256 of the data, which the stand-in accepts as a
        /// signature), s, the SHA-256 of the data in the header, then Intel HEX from offset 100.
        /// </summary>
        public static string CaceFile(byte[] data, byte[] headerHash = null, byte[] r = null)
        {
            byte[] hash = SHA256.Create().ComputeHash(data);
            StringBuilder hex = new StringBuilder();
            // Type 4 is the Intel HEX extended linear address record, so the data records below
            // land at 0x10000 plus their offset.
            hex.Append(HexRecord(0, 4, new byte[] { 0x00, 0x01 }));
            for (int offset = 0; offset < data.Length; offset += 16)
                hex.Append(HexRecord(offset, 0, data.Skip(offset).Take(16).ToArray()));
            hex.Append(":00000001FF\n");

            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".bkf");
            using (FileStream file = File.Create(path))
            {
                // Header sizes add up to 4 + 32 + 32 + 32 = 100 bytes; r and headerHash must each
                // hold at least 32 bytes.
                file.Write(new byte[4], 0, 4);
                file.Write(r ?? hash, 0, 32);
                file.Write(new byte[32], 0, 32);
                file.Write(headerHash ?? hash, 0, 32);
                byte[] text = Encoding.ASCII.GetBytes(hex.ToString());
                file.Write(text, 0, text.Length);
            }
            return path;
        }

        static string HexRecord(int address, int type, byte[] data)
        {
            byte[] record = new byte[] { (byte)data.Length, (byte)(address >> 8), (byte)address, (byte)type }.Concat(data).ToArray();
            // Two's complement of the byte sum: the end record 00 00 00 01 sums to 1, giving 0xFF;
            // a negative result keeps only its low byte.
            byte checksum = (byte)(0x100 - record.Sum(b => b));
            return ":" + BitConverter.ToString(record).Replace("-", "") + checksum.ToString("X2") + "\n";
        }

        public static string LegacyFile(int size)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".bkf");
            // Byte i is i * 13 cut to 8 bits, so the pattern repeats every 256 bytes.
            File.WriteAllBytes(path, Enumerable.Range(0, size).Select(i => (byte)(i * 13)).ToArray());
            return path;
        }
    }
}
