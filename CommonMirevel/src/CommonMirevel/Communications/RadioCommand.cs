using System;

namespace CommonMirevel.Communications
{
    public struct RadioCommandConfig
    {
        private int m_minimumPeriod;
        private int m_maximumPeriod;
        
        /// <summary>
        /// Periods are in milliseconds; nothing checks that the minimum is at most the maximum.
        /// </summary>
        public RadioCommandConfig( int minimumPeriod, int maximumPeriod )
        {
            m_minimumPeriod = minimumPeriod;
            m_maximumPeriod = maximumPeriod;
        }

        public int MinimumPeriod
        {
            get { return m_minimumPeriod; }
            set { m_minimumPeriod = value; }
        }
        public int MaximumPeriod
        {
            get { return m_maximumPeriod; }
            set { m_maximumPeriod = value; }
        }
    };

    /// <summary>
    /// This is the base class for a radio command. This class contains the name of the command on the
    /// windows side for use in adjusting the command timings. This class also contain the actual
    /// data that should be sent to the radio. This class also has the minimum and maximum values in
    /// milliseconds that this command should be sent when being sent repeatedly.
    /// </summary>
    public class RadioCommand
    {

        #region METHODS_AND_PROPERTIES
        
        public RadioCommand( string name, UInt16 commandCode )
        {
            m_name = name;
            m_commandCode = commandCode;
        }

        public RadioCommand( string name, UInt16 commandCode, int parameter)
        {
            m_name = name;
            m_commandCode = commandCode;
            m_parameter = parameter;
            m_hasParameter = true;
        }

        public void SetParameter(int parameter)
        {
            m_parameter = parameter;
            m_hasParameter = true;
        }

        public void SetConfig( RadioCommandConfig config )
        {
            m_minimumPeriod = config.MinimumPeriod;
            m_maximumPeriod = config.MaximumPeriod;
        }

        public String Name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        public UInt16 CommandCode
        {
            get { return m_commandCode; }
            set { m_commandCode = value; }
        }
        public int Parameter
        {
            get { return m_parameter; }
        }
        public bool HasParameter
        {
            get { return m_hasParameter; }
        }
        public int MinimumPeriod
        {
            get { return m_minimumPeriod; }
            set { m_minimumPeriod = value; }
        }
        public int MaximumPeriod
        {
            get { return m_maximumPeriod; }
            set { m_maximumPeriod = value; }
        }
        #endregion // End of METHODS_AND_PROPERTIES


        #region MEMBER_VARIABLE_DEFINITIONS
        private UInt16 m_commandCode;
        private int m_parameter;
        private bool m_hasParameter;
        private string m_name = "unknown";
        /// <summary>
        /// Defaults to a random send interval of 0.5 to 5 seconds unless a config is applied.
        /// </summary>
        protected int m_minimumPeriod = 500;
        protected int m_maximumPeriod = 5000;

        #endregion // End of MEMBER_VARIABLE_DEFINITIONS
    }

    /// <summary>
    /// This is the base class for all commands that get sent to the radio. This class will hold multiple radioCommands.
    /// Base class rotates through the commands. Each command will have a minimum and a maximum period, the command
    /// shall be sent randomly.
    /// </summary>
    public class RadioOperation
    {

        #region STATIC_DATA_MEMBERS

        /// <summary>
        /// Shared by every operation; counters are measured in ticks of this period.
        /// </summary>
        protected static int m_timerPeriod  = 100;
        protected static Random m_random     = new Random( );

        #endregion // End of STATIC_DATA_MEMBERS
        

        #region METHODS_AND_PROPERTIES
        public static int TimerPeriod
        {
            get { return m_timerPeriod; }
            set { m_timerPeriod = value; }
        }
        
        public RadioOperation()
        {

        }

        public RadioOperation(String name)
        {
            m_name = name;
        }

        public void AddCommand(RadioCommand radioCommand)
        {
            m_commandList.Add(radioCommand);
        }

        public void SetCommandConfig( String commandString, RadioCommandConfig config )
        {
            RadioCommand command = GetCommand( commandString );
            // GetCommand throws if the name is not found, so an unknown name never creates a new
            // command.
            command.SetConfig( config );
        }

        // Gets the current command.
        public RadioCommand CurrentCommand()
        {
            // Throws if the list is empty.
            return (RadioCommand)(m_commandList[m_currentCommand]);
        }

        // Advances the current command to the next one.
        public virtual void NextCommand()
        {
            // Wraps to 0 after the last command; throws DivideByZeroException when the list is
            // empty.
            m_currentCommand = ++m_currentCommand % m_commandList.Count;
        }

        // Resets the current command to the beginning.
        public void ResetCommandList()
        {
            m_currentCommand = 0;
        }

        // Reset the counter as needed. Most often between the minimum and maximum value of the command.
        public void ResetCounter()
        {
            int min = ((RadioCommand)(m_commandList[m_currentCommand])).MinimumPeriod;
            int max = ((RadioCommand)(m_commandList[m_currentCommand])).MaximumPeriod;
            // Next's upper bound is exclusive, hence the +1. Example: 500 to 5000 ms at 100 ms
            // gives 5 to 50 ticks, rounded down.
            m_counter = (m_random.Next( min, max + 1 ) / m_timerPeriod);
        }

        private RadioCommand GetCommand( String commandName )
        {
            int i = 0;
            for ( ; i < m_commandList.Count; i++ )
            {
                if ( ( (RadioCommand)( m_commandList[i] ) ).Name == commandName )
                {
                    break;
                }
            }
            // If nothing matches, i equals Count and this throws ArgumentOutOfRangeException.
            return (RadioCommand)( m_commandList[i] );
        }
        // Return the name of the radio command.
        public override String ToString()
        {
            return Name;
        }

        public String Name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        public bool Enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }
        public int Counter
        {
            get { return m_counter; }
            set { m_counter = value; }
        }

        #endregion // End of METHODS_AND_PROPERTIES

        #region MEMBER_VARIABLE_DEFINITIONS

        protected bool m_enabled;
        protected int m_counter;
        protected int m_currentCommand;
        protected String m_name = "unknown";
        protected System.Collections.ArrayList m_commandList = new System.Collections.ArrayList();

        #endregion // End of MEMBER_VARIABLE_DEFINITIONS
    }
}
