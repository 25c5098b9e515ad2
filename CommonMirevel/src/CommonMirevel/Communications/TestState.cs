/*
 * Internal enums for the overall test lifecycle and the battery test steps, both numbered from
 * zero by default.
 */
using CommonMirevel.Communications;

namespace CommonMirevel.Communications
{
    internal enum TestState
    {
        Idle,
        Running,
        Stopped,
        Cleanup
    };

    internal enum BatteryTestState
    {
        InitialState,
        SwitchToChannelOne,
        SwitchToChannelTwo,
        Transmit,
        EndTransmit,
        BatteryCheck
    };
}
