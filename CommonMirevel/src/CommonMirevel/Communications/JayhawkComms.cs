/*
 * Talks to a USB device through a background thread. Connect opens the device and starts
 * RunCommThread, and Send only queues messages. The thread sends them one at a time, reading one
 * reply of up to 256 bytes after each complete write and passing it to the callbacks. Disconnect
 * stops the loop, waits for the thread and then closes the device.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.Net.Sockets;
using System.Threading;
using Common;
using CommonMirevel.Communications;
using CommonMirevel.Communications.MirevelUSB;
using PeldeRo;

namespace CommonMirevel.Communications
{
    public class JayhawkComms : Comms
    {
        #region Data Fields

        #region Private data fields

        USBDevice m_jayhawkUSBDevice;
        System.Threading.Thread m_commThread;
        /// <summary>
        /// Set true before the thread starts and false by Disconnect; the thread checks it once per
        /// pass.
        /// </summary>
        bool m_isCommThreadAlive;
        Queue<RadioMessage> m_sendQ;
        /// <summary>
        /// Guards m_sendQ for Send on caller threads and for CheckSending on the comm thread.
        /// </summary>
        object m_sendQLock;

        #endregion
        #endregion

        #region Constructor

        public JayhawkComms(ICommsCallbacks CommsCallbacks)
        {
            m_CommsCallbacks = CommsCallbacks;
            m_jayhawkUSBDevice = new USBDevice();
            m_sendQ = new Queue<RadioMessage>();
            m_sendQLock = new object();
        }

        #endregion

        #region Overridden methods

        public override bool Connect()
        {
            m_isConnected = false;

            // m_isConnected stays false if no device is found or Open fails, and then no thread is
            // started.
            if (m_jayhawkUSBDevice.FindDeviceJayhawk())
            {
                m_isConnected = m_jayhawkUSBDevice.Open();

                if (m_isConnected)
                {
                    StartCommThread();
                }
            }

            return m_isConnected;
        }


        public override void Disconnect()
        {
            // A second call, or one without a successful Connect, does nothing.
            if (m_isConnected)
            {
                m_isConnected = false;
                // The thread finishes its current pass before the device is closed.
                m_isCommThreadAlive = false;
                m_commThread.Join();
                m_jayhawkUSBDevice.Close();
            }
        }


        #endregion

        #region Utility methods

        public override void Send(RadioMessage message)
        {
            lock (m_sendQLock)
            {
                m_sendQ.Enqueue(message);
            }
        }


        private bool CheckSending()
        {
            bool isSent = false;

            lock (m_sendQLock)
            {
                if (m_sendQ.Count > 0)
                {
                    RadioMessage message = m_sendQ.Dequeue();

                    // The message is dequeued even if the write is short, so it is not retried;
                    // the write runs while the lock is held, so Send waits for it.
                    isSent = m_jayhawkUSBDevice.WriteBlock(message.MessageData, message.MessageData.Length) == message.MessageData.Length;
                }
            }

            return isSent;
        }

        #endregion

        #region Thread methods

        private void StartCommThread()
        {
            m_isCommThreadAlive = true;
            m_commThread = new System.Threading.Thread(new ThreadStart(RunCommThread));
            m_commThread.Start();
        }


        /// <summary>
        /// Polls without sleeping. One message object is reused for every callback, so the
        /// receiver must copy the data before the next read.
        /// </summary>
        private void RunCommThread()
        {
            byte[] buffer = new byte[256];

            RadioMessage message = new RadioMessage();

            while (m_isCommThreadAlive)
            {
                // A read is attempted only after a message was fully written; with an empty queue
                // the loop goes straight back round.
                if (CheckSending())
                {
                    int length = m_jayhawkUSBDevice.ReadBlock(ref buffer, 256);
                    if (length > 0)
                    {
                        // Only the bytes of this reply are passed on.
                        message.MessageData = buffer.Take(length).ToArray();

                        m_CommsCallbacks.MessageReceived(message);
                    }
                }
            }
        }


        #endregion
    }
}
