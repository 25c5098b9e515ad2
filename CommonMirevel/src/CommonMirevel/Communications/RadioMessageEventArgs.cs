/*
 * An event argument that carries one PeldeRo.RadioMessage, set at construction and exposed through
 * the get-only Message property.
 */
using System;

namespace CommonMirevel.Communications
{
    public class RadioMessageEventArgs : EventArgs
    {
        private PeldeRo.RadioMessage m_radioMessage;
        public RadioMessageEventArgs(PeldeRo.RadioMessage radioMessage)
        {
            m_radioMessage = radioMessage;
        }

        public PeldeRo.RadioMessage Message
        {
            get { return m_radioMessage; }
        }
    }
}
