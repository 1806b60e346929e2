using System;

namespace CANLib
{
    /// <summary>
    /// Called with every frame a device receives, sends or plays back.
    /// </summary>
    public delegate void NewCanMsgDelegate(CanMessageData msg);
    public delegate void CANChipStateChangeDelegate(ChipInfo chipInfo);
    public delegate void DeviceUnplugged(IDevice device);
    /// <summary>
    /// A device asks the program to go off bus (end of a playback, a fault). It may be raised on
    /// any thread.
    /// </summary>
    public delegate void ForceCANtraceToGoOffBus();
    /// <summary>
    /// Called when a frame could not be sent onto the bus.
    /// </summary>
    public delegate void StopSendDelegate();

    /// <summary>
    /// One CAN channel: a hardware channel, a log-file playback or a placeholder. Devices are
    /// equal when they are of the same type and have the same name and serial number, so a
    /// device rebuilt from a configuration finds its plugged-in counterpart.
    /// </summary>
    public abstract class IDevice : IDisposable
    {
        public abstract event NewCanMsgDelegate CanMessageEvent;
        public abstract event CANChipStateChangeDelegate onCANChipStateChange;
        public abstract event DeviceUnplugged onDeviceUnplugged;
        public abstract event ForceCANtraceToGoOffBus forceCANtraceToGoOffBusHandle;

        public string Name { get; set; }
        public string SerialNumber { get; set; }
        /// <summary>
        /// The program's channel number for this device; 0 is display only.
        /// </summary>
        public int SoftwareChannel { get; set; }
        public bool isOnBus { get; protected set; }
        public bool isSilent { get; set; }
        /// <summary>
        /// Bit rate in bit/s.
        /// </summary>
        public uint Bitrate { get; set; }
        /// <summary>
        /// Sample point in percent, written with a decimal comma ("87,5").
        /// </summary>
        public string SamplePoint { get; set; }
        public bool isCanFd { get; set; }
        /// <summary>
        /// CAN FD arbitration bit rate in bit/s.
        /// </summary>
        public uint CanFdNominalBitrate { get; set; }
        /// <summary>
        /// CAN FD data bit rate in Mbit/s.
        /// </summary>
        public uint CanFdDataBitrate { get; set; }
        public string SamplePointFdData { get; set; }

        public abstract bool isPluggedIn { get; }
        public abstract void CheckPluggedIn();
        public abstract bool HasWarnings { get; }
        public abstract string Warnings { get; }
        public abstract bool SupportsSilentMode { get; }
        public abstract bool SupportsCanFD { get; }
        public abstract string[] PossibleBitrates { get; }
        public abstract string[] PossibleCanFdNominalBitrates { get; }
        public abstract string[] PossibleCanFdDataBitrates { get; }
        public abstract string[] GetPossibleSamplingPoints(string BitRateString);
        public abstract void OpenChannel();
        public abstract void GoOnBus();
        public abstract void GoOffBus();
        public abstract void StartListening();
        public abstract void StopListening();
        public abstract void SendCan(CanMessageData msg);
        public abstract void RequireChipStateEvent();
        public abstract void Close();
        public abstract int ThreadsRunning { get; }

        #region Bus timing

        /// <summary>
        /// Time quanta per bit for a sample point (percent, "87,5" or "87.5"): the fewest from 8
        /// to 25 that put the sample point on a quantum with at least two quanta after it. For
        /// example 87,5 % gives 16 (tseg1 13, tseg2 2) and 68 % gives 25 (16, 8).
        /// </summary>
        private static void SplitBit(string samplePoint, out uint tseg1, out uint tseg2)
        {
            double percent = double.Parse(samplePoint.Trim().TrimEnd('%').Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
            for (uint quanta = 8; quanta <= 25; quanta++)
            {
                double sample = quanta * percent / 100;
                if (Math.Abs(sample - Math.Round(sample)) < 1e-9 && quanta - (uint)Math.Round(sample) >= 2)
                {
                    tseg1 = (uint)Math.Round(sample) - 1;
                    tseg2 = quanta - tseg1 - 1;
                    return;
                }
            }
            throw new CANHardwareException("Sample point " + samplePoint + " cannot be set.");
        }

        /// <summary>
        /// Time segments for a classic bit rate and sample point, one sample, SJW 1.
        /// </summary>
        protected void CalculateBusParams(string samplePoint, uint bitrate, ref uint tseg1, ref uint tseg2, ref uint noSamp, ref uint sjw)
        {
            SplitBit(samplePoint, out tseg1, out tseg2);
            noSamp = 1;
            sjw = 1;
        }

        /// <summary>
        /// Time segments for the CAN FD arbitration phase, sampled at 80 %.
        /// </summary>
        protected void CalculateBusParamsFdNominal(uint bitrate, ref uint tseg1, ref uint tseg2, ref uint noSamp, ref uint sjw)
        {
            CalculateBusParams("80", bitrate, ref tseg1, ref tseg2, ref noSamp, ref sjw);
        }

        /// <summary>
        /// Time segments for the CAN FD data phase.
        /// </summary>
        protected void CalculateBusParamsFdData(string samplePoint, uint bitrateBitPerS, ref uint tseg1, ref uint tseg2, ref uint sjw)
        {
            SplitBit(samplePoint, out tseg1, out tseg2);
            sjw = 1;
        }

        #endregion

        public override bool Equals(object obj)
        {
            IDevice other = obj as IDevice;
            return other != null && other.GetType() == GetType() && other.Name == Name && other.SerialNumber == SerialNumber;
        }

        public override int GetHashCode()
        {
            return GetType().GetHashCode() ^ (Name ?? "").GetHashCode() ^ (SerialNumber ?? "").GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }

        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
        #endregion
    }
}
