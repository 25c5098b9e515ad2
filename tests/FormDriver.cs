/*
 * Test helpers that drive the application's forms in-process. Attach sets two environment
 * variables naming a device and an output folder, SendDeviceChange feeds a hand-built device
 * notification straight into a form's window procedure, and Find, Field and Pump reach controls,
 * private fields and the message queue. CloseBoxes answers modal boxes from a timer so that an
 * action blocked in one can return. The Assert helpers set the device first, then send the
 * notification, then check Start; shared environment variables and the serial counter are why the
 * assembly disables parallel tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Drives the real forms: the stand-in radio, controls by name, window messages and the modal
    /// boxes the code opens.
    /// </summary>
    static class FormDriver
    {
        /// <summary>
        /// Incremented on each flash-mode Attach, so consecutive "flash:0" attaches yield
        /// "flash:0:1", "flash:0:2" and so on; it is not synchronized and relies on the disabled
        /// parallelization.
        /// </summary>
        static int s_serial;

        /// <summary>Attaches a new stand-in radio ("flash:0", "jayhawk", "none") and returns the folder its flashed images land in.</summary>
        public static string Attach(string device)
        {
            // A fresh GUID-named folder per call keeps images from different attaches apart.
            string outFolder = Path.Combine(Path.GetTempPath(), "stub-out-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(outFolder);
            // Only values starting with "flash" get the serial suffix; "jayhawk" and "none" pass
            // through unchanged.
            Environment.SetEnvironmentVariable("SAVANNA_STUB_DEVICE", device.StartsWith("flash") ? device + ":" + (++s_serial) : device);
            Environment.SetEnvironmentVariable("SAVANNA_STUB_OUT", outFolder);
            return outFolder;
        }

        public static T Find<T>(Control form, string name) where T : Control
        {
            // Searches all descendants; Single throws when the name matches no control or more
            // than one.
            return (T)form.Controls.Find(name, true).Single();
        }

        public static T Field<T>(object owner, string name)
        {
            // Looks the field up on owner's runtime type, so a private field declared only on a
            // base class isn't found.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(owner);
        }

        public static void Pump(int milliseconds = 200)
        {
            // Calls DoEvents every 10 ms until the wall-clock deadline, so queued messages and
            // WinForms timer ticks run during the wait.
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Runs action while closing every modal box it opens (answering with result); returns
        /// the texts of the boxes.
        /// </summary>
        public static List<string> CloseBoxes(Action action, DialogResult result = DialogResult.OK)
        {
            List<string> texts = new List<string>();
            // A WinForms timer ticks on the UI thread, so it keeps firing while action sits in a
            // modal box's own message loop.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // ToList snapshots the modal forms first, since closing one changes
                // Application.OpenForms.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    // A box's text is its private string fields followed by its child controls'
                    // texts, with nulls dropped and joined by newlines.
                    texts.Add(string.Join("\n", box.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                        .Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(box))
                        .Concat(box.Controls.Cast<Control>().Select(c => c.Text)).Where(t => t != null)));
                    // Setting DialogResult before Close makes the box's ShowDialog return result.
                    box.DialogResult = result;
                    box.Close();
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Stop(); timer.Dispose(); }
            return texts;
        }

        /// <summary>Delivers a WM_DEVICECHANGE for a device interface named deviceName to the form's window procedure.</summary>
        public static void SendDeviceChange(Form form, int eventType, string deviceName)
        {
            // The trailing null terminates the UTF-16 name.
            byte[] name = System.Text.Encoding.Unicode.GetBytes(deviceName + "\0");
            // DEV_BROADCAST_DEVICEINTERFACE layout: size at 0, device type 5 (device interface) at
            // 4, reserved at 8, a zeroed 16-byte class GUID at 12 and the name from 28; a
            // 10-character name gives 22 bytes and a total of 50.
            IntPtr broadcast = Marshal.AllocHGlobal(28 + name.Length);
            try
            {
                Marshal.WriteInt32(broadcast, 0, 28 + name.Length);
                Marshal.WriteInt32(broadcast, 4, 5);
                Marshal.WriteInt32(broadcast, 8, 0);
                Marshal.Copy(new byte[16], 0, broadcast + 12, 16);
                Marshal.Copy(name, 0, broadcast + 28, name.Length);
                // Invokes the protected WndProc synchronously by reflection; the buffer is freed
                // once handling returns, so the form must not keep the pointer.
                Message message = Message.Create(form.Handle, 0x0219, new IntPtr(eventType), broadcast);
                typeof(Form).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { message });
            }
            finally
            {
                Marshal.FreeHGlobal(broadcast);
            }
        }

        /// <summary>Clicks the form's Stop button from the driver's first progress callback.</summary>
        public static void StopOnFirstProgress(Form form)
        {
            var field = form.GetType().GetField("m_getProgressMaxDelegate", BindingFlags.NonPublic | BindingFlags.Instance);
            var showMax = (SavannaFlashDLLWrapper.SavannaFlashDLLProxy.ProgressDelegate)field.GetValue(form);
            // The wrapper forwards max to the original delegate and then clicks Stop; only code
            // that reads the field after this swap sees it.
            field.SetValue(form, new SavannaFlashDLLWrapper.SavannaFlashDLLProxy.ProgressDelegate(max => { showMax(max); Find<Button>(form, "m_stopButton").PerformClick(); }));
        }

        /// <summary>A flash-mode radio plugged in and pulled out: Start follows it.</summary>
        public static void AssertFlashRadioArrivalAndRemovalRerunDetection(Form form)
        {
            Button start = Find<Button>(form, "m_startButton");
            Assert.False(start.Enabled);

            // Attach precedes each notification so the detection the message triggers sees the new
            // device state.
            Attach("flash:0");
            SendDeviceChange(form, DBT_DEVICEARRIVAL, FLASH_DEVICE_NAME);
            Assert.True(start.Enabled);

            Attach("none");
            SendDeviceChange(form, DBT_DEVICEREMOVECOMPLETE, FLASH_DEVICE_NAME);
            Assert.False(start.Enabled);
        }

        /// <summary>A form closed while its radio waits resets the radio, which then leaves flash mode.</summary>
        public static void AssertClosingWhileWaitingResetsTheRadio(Func<Form> open)
        {
            Attach("flash:0");
            using (Form form = open())
            {
                Assert.True(Find<Button>(form, "m_startButton").Enabled);
                // The second open runs with the same environment and is expected to find the radio
                // out of flash mode, leaving Start disabled.
                form.Close();
            }
            using (Form form = open())
                Assert.False(Find<Button>(form, "m_startButton").Enabled);
        }

        /// <summary>
        /// Standard WM_DEVICECHANGE event codes, passed as wParam by SendDeviceChange.
        /// </summary>
        public const int DBT_DEVICEARRIVAL = 0x8000;
        public const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        /// <summary>
        /// Interface names for SendDeviceChange; only FLASH_DEVICE_NAME is used in this file.
        /// </summary>
        public const string FLASH_DEVICE_NAME = @"\\?\usb#vid_2b5e&pid_0104#9#{6f3c2a10-4b1e-4c8d-9a57-3e0d1b2c4a04}";
        public const string SAVANNA_DEVICE_NAME = @"\\?\usb#vid_2b5e&pid_0103#9#{6f3c2a10-4b1e-4c8d-9a57-3e0d1b2c4a03}";
    }
}
