using System;

namespace CANLib
{
    /// <summary>
    /// Stands in the channel list for a software channel that has no device. It is never plugged
    /// in and cannot send.
    /// </summary>
    public class UnAssignedDevice : IDevice
    {
        /// <summary>
        /// The events have empty accessors, so subscribing and unsubscribing do nothing and no
        /// handler is ever stored or called.
        /// </summary>
        public override event NewCanMsgDelegate CanMessageEvent { add { } remove { } }
        public override event CANChipStateChangeDelegate onCANChipStateChange { add { } remove { } }
        public override event DeviceUnplugged onDeviceUnplugged { add { } remove { } }
        public override event ForceCANtraceToGoOffBus forceCANtraceToGoOffBusHandle { add { } remove { } }

        public UnAssignedDevice()
        {
            // Name and SerialNumber get fixed values, so code that lists channels can read them
            // without a device behind them.
            Name = "Not Available";
            SerialNumber = "";
        }

        public override bool isPluggedIn { get { return false; } }
        public override void CheckPluggedIn() { }
        public override bool HasWarnings { get { return false; } }
        public override string Warnings { get { return ""; } }
        public override bool SupportsSilentMode { get { return false; } }
        public override bool SupportsCanFD { get { return false; } }
        /// <summary>
        /// Each call returns a new empty array, so a caller filling a choice list gets no entries.
        /// </summary>
        public override string[] PossibleBitrates { get { return new string[0]; } }
        public override string[] PossibleCanFdNominalBitrates { get { return new string[0]; } }
        public override string[] PossibleCanFdDataBitrates { get { return new string[0]; } }
        public override string[] GetPossibleSamplingPoints(string BitRateString) { return new string[0]; }
        /// <summary>
        /// Opening, bus and listening calls do nothing, so a channel with no device can go through
        /// the normal start and stop sequence.
        /// </summary>
        public override void OpenChannel() { }
        public override void GoOnBus() { }
        public override void GoOffBus() { }
        public override void StartListening() { }
        public override void StopListening() { }
        public override void RequireChipStateEvent() { }
        public override void Close() { }
        public override int ThreadsRunning { get { return 0; } }

        public override void SendCan(CanMessageData msg)
        {
            // Sending is the only call that fails. The message names the frame's software channel,
            // so the error shows which channel has no device.
            throw new CANHardwareException("No device is assigned to channel " + msg.SoftwareChannel + ".");
        }
    }
}
