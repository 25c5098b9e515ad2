/*
 * Turns the raw bytes of a radio message into one readable line. ParseMessage reads the header's
 * command count, then reads each command's number, 16-bit code and parameter count. It hands the
 * parameter area to ParseParameters, which decodes each typed value into a string and reports
 * where the next command begins. Each command's code string and translated parameters are
 * appended, with commands joined by " / ". The static MessageString wraps a message in a new
 * parser and returns the same result as the instance call.
 */
using System;
using System.Text;

namespace CommonMirevel.Communications
{
    public class RadioMessageParser
    {
        #region STATIC_DATA_MEMBERS

        private static string[] m_offOnStrings = new string[] { "Off", "On" };
        private static string[] m_successStrings = new string[] { "Success", "Fail" };
        private static string[] m_immediateCommandCodeStrings = new string[]
                                                                    {
                                                                        "Unknown Message", "Backlight", "Debug", "Keypad Lock", "Unknown Message",
                                                                        "Unknown Message", "Unknown Message", "Clear Log", "First Log Page", "Next Log Page",
                                                                        "Unknown Message", "Core Version", "DSP Version", "Display Lib Version", "Bootloader Version",
                                                                        "Unknown Message", "Channel Number", "Volume Control", "Unknown Message", "Unknown Message",
                                                                        "Unknown Message", "Unknown Message", "Unknown Message", "Unknown Message", "Enter Image Update Mode",
                                                                        "Reset Radio", "Disable UI", "Unknown Message", "Speaker Select", "Nuisance Channel Delete",
                                                                        "FIPSCOM Version", "Unit Call Request", "Emergency Mode Request", "Unit Call Mode", "Emergency Mode",
                                                                        "Encryption Mode", "Test Mode", "Find Call Label", "Start Transmit", "Stop Transmit",
                                                                        "Unknown Message", "Unknown Message", "Unknown Message", "Unknown Message", "Zeroize Keys",
                                                                        "Radio Clone", "Zone Clone", "Accept Clone", "Exit Clone", "Find Call Label From Index",
                                                                        "Squelch Adjust Mode", "Play Tone"
                                                                    };

        #endregion // End of STATIC_DATA_MEMBERS

        #region METHODS_AND_PROPERTIES

        const String COMMAND_SEPARATOR = " / ";
        const String PARAMETER_SEPARATOR = " ";
        const String PARAMETERS_START_STRING = "[";
        const String PARAMETERS_END_STRING = "]";
        const String ACK_STRING = "Ack";

        /// <summary>
        /// Byte offsets within MessageData: the context and command count are single header bytes,
        /// and the first command starts at byte 7, so bytes 4 to 6 are not read here.
        /// </summary>
        const int MESSAGE_INDEX_ID = 0;
        const int MESSAGE_INDEX_SUB_ID = 1;
        const int MESSAGE_INDEX_CONTEXT = 2;
        const int MESSAGE_INDEX_NUM_COMMANDS = 3;
        const int MESSAGE_INDEX_FIRST_COMMAND = 7;

        /// <summary>
        /// Offsets from a command's start: number at 0, two-byte code at 1 and 2, parameter count
        /// at 3, first parameter at 4. For a command at byte 7, the code comes from bytes 8-9, the
        /// count from byte 10, and the parameters begin at byte 11.
        /// </summary>
        const int COMMAND_OFFSET_COMMAND_NUMBER = 0;
        const int COMMAND_OFFSET_COMMAND_CODE = 1;
        const int COMMAND_OFFSET_NUM_PARAMETERS = 3;
        const int COMMAND_OFFSET_PARAMETERS = 4;

        /// <summary>
        /// Each parameter starts with a type byte. Fixed-size values follow at offset 1, while a
        /// string has a two-byte length at offsets 1-2 and its characters from offset 3.
        /// </summary>
        const int PARAMETER_OFFSET_TYPE = 0;
        const int PARAMETER_OFFSET_PARAMETER_START = 1;
        const int PARAMETER_OFFSET_PARAMETER_STRING_START = 3;

        const int PARAMETER_TYPE_BYTE = 1;
        const int PARAMETER_TYPE_INT_16 = 2;
        const int PARAMETER_TYPE_INT_32 = 4;
        const int PARAMETER_TYPE_STRING = 5;

        /// <summary>
        /// Bytes a parameter occupies, including its type byte: 1+1 for a byte, 1+2 for a 16-bit
        /// value, 1+4 for a 32-bit value. For strings this covers only the type and length header,
        /// and the character count is added to it.
        /// </summary>
        const int PARAMETER_LENGTH_BYTE = 2;
        const int PARAMETER_LENGTH_INT_16 = 3;
        const int PARAMETER_LENGTH_INT_32 = 5;
        const int PARAMETER_LENGTH_STRING = 3;
        
        /// <summary>
        /// Message used by the parameterless MessageString(); the constructor that takes a message
        /// replaces it.
        /// </summary>
        private PeldeRo.RadioMessage m_message = new PeldeRo.RadioMessage();
        
        public RadioMessageParser()
        { }
        
        public RadioMessageParser( PeldeRo.RadioMessage message )
        {
            m_message = message;
        }
        
        public String MessageString()
        {
            return ParseMessage( m_message );
        }
        
        public static String MessageString( PeldeRo.RadioMessage message )
        {
            // Builds a throwaway parser around the message, so callers need no instance of their
            // own.
            RadioMessageParser messageParser = new RadioMessageParser( message );
            return messageParser.MessageString();
        }
        
        public static String CommandCodeString( int context, int commandCode )
        {
            return "";
        }

        private String ParseMessage( PeldeRo.RadioMessage message )
        {
            // Retrieve the actual data of the message.
            byte[] messageData = message.MessageData;
            
            // The count is one byte, so at most 255 commands are read, and a count of zero gives
            // an empty string. ParseParameters advances commandIndex after each command, which is
            // how the loop finds the next command without knowing its length in advance.
            int numCommands = messageData[MESSAGE_INDEX_NUM_COMMANDS];
            int commandIndex = MESSAGE_INDEX_FIRST_COMMAND;

            StringBuilder parsedMessage = new StringBuilder();
            for ( int i = 0; i < numCommands; ++i )
            {
                // Parse the message for all of the commands.
                int commandNumber = messageData[commandIndex + COMMAND_OFFSET_COMMAND_NUMBER];
                // BitConverter reads the two bytes in the machine's byte order and the value is
                // zero-extended into an int.
                int commandCode = BitConverter.ToUInt16( messageData, commandIndex + COMMAND_OFFSET_COMMAND_CODE );
                int numParameters = messageData[commandIndex + COMMAND_OFFSET_NUM_PARAMETERS];
                int parameterIndex = commandIndex + COMMAND_OFFSET_PARAMETERS;

                // The separator goes only between commands, so three commands give "A / B / C"
                // with nothing before the first.
                if(i > 0)
                {
                    parsedMessage.Append( COMMAND_SEPARATOR );
                }

                // Get the command string.
                parsedMessage.Append( CommandCodeString( message.Context, commandCode ) );

                // Get the parameters.
                String[] parameters = ParseParameters( messageData, numParameters, parameterIndex, out commandIndex );
                
                // Translate the parameter strings.
                String parameterString = TranslateParameters( parameters, message.Context, commandCode );
                // A space separates the command text from its parameters only when there is
                // parameter text, so no trailing space is left.
                if ( parameterString.Length > 0 )
                {
                    parsedMessage.Append( " " );
                }
                parsedMessage.Append( parameterString );
            }
            
            return parsedMessage.ToString();
        }
        
        /// <summary>
        /// parameterIndex moves forward by each decoded parameter's full length. Its final value,
        /// returned through commandIndex, is the first byte after this command. Reading past the
        /// end of messageData throws, since the buffer length is not checked here.
        /// </summary>
        private String[] ParseParameters( byte[] messageData, int numParameters, int parameterIndex, out int commandIndex )
        {
            String[] parameters = new String[numParameters];
            for ( int i = 0; i < numParameters; ++i )
            {
                int parameterType = messageData[parameterIndex];
                // A type byte that matches no case leaves that entry null and does not move
                // parameterIndex, so the next pass reads the same type byte again.
                switch ( parameterType )
                {
                    case PARAMETER_TYPE_BYTE:
                    {
                        // Example: type 1 at index 11 with value 5 at index 12 gives "5" and moves
                        // parameterIndex to 13.
                        parameters[i] = messageData[parameterIndex + PARAMETER_OFFSET_PARAMETER_START].ToString();
                        parameterIndex += PARAMETER_LENGTH_BYTE;
                        break;
                    }
                    case PARAMETER_TYPE_INT_16:
                    {
                        int value = BitConverter.ToUInt16( messageData, parameterIndex + PARAMETER_OFFSET_PARAMETER_START );
                        parameters[i] = value.ToString();
                        parameterIndex += PARAMETER_LENGTH_INT_16;
                        break;
                    }
                    case PARAMETER_TYPE_INT_32:
                    {
                        // The value is read as unsigned, so one with the top bit set prints as a
                        // large positive number rather than a negative one.
                        System.UInt32 value = BitConverter.ToUInt32( messageData, parameterIndex + PARAMETER_OFFSET_PARAMETER_START );
                        parameters[i] = value.ToString();
                        parameterIndex += PARAMETER_LENGTH_INT_32;
                        break;
                    }
                    case PARAMETER_TYPE_STRING:
                    {
                        int numBytes = BitConverter.ToUInt16( messageData, parameterIndex + PARAMETER_OFFSET_PARAMETER_START );
                        ASCIIEncoding encoding = new ASCIIEncoding();
                        // ASCIIEncoding yields one char per byte, so numChars equals numBytes. A
                        // string of length 4 whose parameter starts at index 11 is read from bytes
                        // 14-17, and the next parameter starts at 18.
                        int numChars = encoding.GetCharCount( messageData, parameterIndex + PARAMETER_OFFSET_PARAMETER_STRING_START, numBytes );
                        char[] chars = new char[numChars];
                        encoding.GetChars( messageData, parameterIndex + PARAMETER_OFFSET_PARAMETER_STRING_START, numBytes, chars, 0 );
                        parameters[i] = new String( chars );
                        parameterIndex += PARAMETER_LENGTH_STRING + numChars;
                        break;
                    }
                }
            }
            commandIndex = parameterIndex;
            return parameters;
        }
        private String TranslateParameters( String[] parameterStrings, int context, int commandCode )
        {
            return "";
        }
        private String TranslateWriteImmediateParameters( String[] parameterStrings, int commandCode )
        {
            return "";
        }
        private String TranslateWriteImmediateResultParameters( String[] parameterStrings, int commandCode )
        {
            return "";
        }
        public string EncloseParameters( string parameterString )
        {
            // Wraps the text in square brackets: "5 7" becomes "[5 7]", and an empty string gives
            // "[]".
            string parsedString = PARAMETERS_START_STRING + parameterString + PARAMETERS_END_STRING;
            return parsedString;
        }

        #endregion // End of METHODS_AND_PROPERTIES
    }
}
