/*
 * Each NextCommand call sets the first command's parameter to a random channel from 1 up to a
 * shared, settable maximum.
 */
using System;

namespace CommonMirevel.Communications
{
    public class ChannelChangeOperation : RadioOperation
    {
        public ChannelChangeOperation(String name)
        {
            m_name = name;
        }

        /// <summary>
        /// Index 0 must hold a RadioCommand, or the cast fails.
        /// </summary>
        public override void NextCommand()
        {
            ((RadioCommand)m_commandList[0]).SetParameter(NewChannelNumber());
        }

        public static int NewChannelNumber()
        {
            // The +1 makes the maximum itself reachable if the upper bound is exclusive, as in
            // Random.Next: max 16 gives 1 to 16.
            return m_random.Next(1, m_maxChannelNumber+1);
        }

        public static int MaxChannelNumber
        {
            get
            {
                return m_maxChannelNumber;
            }
            set
            {
                m_maxChannelNumber = value;
            }
        }

        /// <summary>
        /// Static, so a change applies to every instance.
        /// </summary>
        private static int m_maxChannelNumber = 16;
    }
}
