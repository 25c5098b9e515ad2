/*
 * Declares a RadioMessage receiver callback and ACK_RESULT codes that are numbered from 1, not 0.
 */
namespace PeldeRo
{
    public interface IRadioCommunication
    {
        void ReceiverCallback(RadioMessage command);
    }

    public enum ACK_RESULT
    {
        None = 1,
        ACK = 2,
        NAK = 3,
        ChkSum_Error = 4
    }
}
