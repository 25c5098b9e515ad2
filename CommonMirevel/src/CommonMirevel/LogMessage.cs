/*
 * Describes one entry for the user output windows: a creation timestamp, a LogMessageType and a
 * growing list of message strings. Its display color comes from a static table shared by every
 * instance, indexed by the type's integer value.
 */
using System;
using System.Drawing;
using System.Collections;

namespace CommonMirevel
{
    //systemwide class used to display information in user output windows
    public class LogMessage
    {
        /// <summary>
        /// The table holds four colors for positions 0 to 3, so TextColor and SetTextColor work
        /// only for types whose integer value lies in that range.
        /// </summary>
        private static Color[] m_textColors = {
                                                Color.DarkOrange,
                                                Color.Blue,
                                                Color.Green,
                                                Color.Red,
                                              };

        /// <summary>
        /// Stamped when the object is built, not when a message is added; the setter can replace
        /// it.
        /// </summary>
        private DateTime m_timestamp = DateTime.Now;
        private LogMessageType m_type = LogMessageType.Event;
        private ArrayList m_messageList = new ArrayList();

        public LogMessage()
        {
        }

        public LogMessage(LogMessageType type)
        {
            m_type = type;
        }

        public LogMessage(string message)
        {
            AddMessage(message);
        }

        public LogMessage(LogMessageType type, string message)
        {
            m_type = type;
            AddMessage(message);
        }

        public void AddMessage(string message)
        {
            m_messageList.Add(message);
        }

        public DateTime TimeStamp
        {
            get { return m_timestamp; }
            set { m_timestamp = value; }
        }

        public LogMessageType Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        public ArrayList MessageList
        {
            get { return m_messageList; }
            set { m_messageList = value; }
        }

        /// <summary>
        /// The table is static, so a change here recolors every message of that type, existing or
        /// future.
        /// </summary>
        public static void SetTextColor(LogMessageType type, Color color)
        {
            m_textColors[(int) type] = color;
        }

        public Color TextColor()
        {
            return m_textColors[(int) m_type];
        }
    }
}
