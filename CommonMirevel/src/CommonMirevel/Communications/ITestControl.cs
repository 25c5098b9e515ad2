/*
 * Declares what a test host offers to test logic: capturing settings, enabling start, stop and
 * operations, changing timer periods, running a method on the correct thread, and reporting radio
 * exceptions, failed connections and app shutdown.
 */
using System;

namespace CommonMirevel.Communications
{
    public interface ITestControl
    {
        void CaptureTestSettings();
        void SetStartEnabled(Boolean enabled);
        void SetStopEnabled(Boolean enabled);
        void EnableOperations(Boolean enabled);
        void ChangeOperationsTimerPeriod(int period);
        Boolean IsThreadChangeRequired();
        void RunOnCorrectThread(Delegate method, params object[] args);
        Boolean IsAvailable();
        void EnableCleanupTimer(Boolean enable);
        void CloseApp();
        void StartDelayedDisconnect();
        void EventRadioException(string message);
        void EventConnectFailed();
        void SetLowBatteryTime();
    }
}
