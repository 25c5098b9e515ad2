/*
 * Four log message kinds, Rx, Tx, Event and Error, numbered 0 to 3.
 */
namespace CommonMirevel
{
    public enum LogMessageType
    {
        Rx, 
        Tx,
        Event,
        Error
    }
}
