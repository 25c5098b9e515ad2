using System;

namespace CommonMirevel.Communications
{
    public interface ITestLog
    {
        void DisplayLogMessage(LogMessage logMessage);
        void IncrementChannelChangeCount();
        void IncrementPTTCount();
    }

    public interface ICommsCallbacks
    {
        void MessageReceived(PeldeRo.RadioMessage message);
        void RadioException(string message);
    }

    public delegate void LogMessageDelegate(LogMessage logMessage);
    public delegate void RadioMessageDelegate(PeldeRo.RadioMessage message);
    public delegate void IncremenetChannelChangeDelegate();
    public delegate void IncrementPTTDelegate();
    public delegate void StringDelegate(String s);
    public delegate void VoidDelegate();
}

namespace Common
{
    /// <summary>
    /// This VoidDelegate has the same signature as the one in CommonMirevel.Communications.
    /// Qualify it by namespace wherever both namespaces are imported, or the name is ambiguous.
    /// </summary>
    public delegate void VoidDelegate();
}
