/*
 * Wraps one CANL2 channel as an IDevice. It sets up bit timing, attaches the channel, puts it on
 * and off the bus, and sends frames. It also turns the library's CANEvent callbacks into
 * CanMessageEvent and onCANChipStateChange notifications. Instances come either from SoftingDriver
 * enumeration, already marked plugged in, or from a stored serial and name, which CheckPluggedIn
 * later matches against a fresh enumeration to learn the channel name. The expected order is
 * OpenChannel, which builds _L2Config and attaches the channel, then GoOnBus to apply that config,
 * then GoOffBus and Close, and received events are forwarded only between StartListening and
 * StopListening.
 */
using System;
using System.Collections.Generic;

using CANLib;
using CANL2dotNET;
using ModernUserInterfaceControls;
using System.Diagnostics;

namespace SoftingCANLib
{
    public class SoftingDevice : IDevice
    {
        /// <summary>
        /// Frame-format codes passed to CANL2_send_data and CANL2_send_remote, picked in SendCan
        /// from msg.isExtended.
        /// </summary>
        private const int Standard_Identifier = 0;
        private const int Extended_Identifier = 1;


        /// <summary>
        /// Name handed to INIL2_intitialize_channel; it stays unset for a device built from serial
        /// and name until CheckPluggedIn finds a match.
        /// </summary>
        private string _channelName;
        /// <summary>
        /// Gate checked at the start of OnCanEvent: while false, every callback returns before any
        /// event is raised.
        /// </summary>
        bool _isGeneratingEvents = false;
        bool _isPluggedIn = false;
        /// <summary>
        /// Each instance owns its own channel object, and both constructors subscribe OnCanEvent to
        /// it.
        /// </summary>
        private CANL2Channel _hChannel = new CANL2Channel();
        /// <summary>
        /// Bus configuration filled by SetUpBus during OpenChannel and passed to the library in
        /// GoOnBus.
        /// </summary>
        L2CONFIG _L2Config = new L2CONFIG();
        /// <summary>
        /// Bitrate strings offered to the user; each needs a matching branch in
        /// GetPossibleSamplingPoints and GetPrescaler, and PossibleBitrates returns this array
        /// itself rather than a copy.
        /// </summary>
        private string[] _possibleBitRates = { "1000000", "800000", "500000", "250000", "125000", "100000",
            "83333", "50000", "20000", "10000" };


        /// <summary>
        /// Used for channels found by enumeration, so the device starts plugged in and already
        /// knows its channel name.
        /// </summary>
        public SoftingDevice(string channelName, uint channelNumber, uint serial)
        {
            SerialNumber = serial.ToString();
            Name = createName(channelName, channelNumber);
            _channelName = channelName;
            _isPluggedIn = true;


            _hChannel.CANEvent += new CANL2Channel.CANEventDelegate(OnCanEvent);
        }
        /// <summary>
        /// Rebuilds a device from a stored identity; it stays unplugged with no channel name until
        /// CheckPluggedIn matches it, so OpenChannel throws until then.
        /// </summary>
        public SoftingDevice(string SerialNumber, string Name)
        {
            this.Name = Name;
            this.SerialNumber = SerialNumber;
            _isPluggedIn = false;

            _hChannel.CANEvent += new CANL2Channel.CANEventDelegate(OnCanEvent);
        }
        /// <summary>
        /// Keeps the text before the first underscore and appends the hardware channel number, e.g.
        /// "ABC_2" with 2 gives "ABC (Channel 2)"; a name without an underscore is kept whole.
        /// </summary>
        private string createName(string channelName, uint hwChannel)
        {
            return channelName.Split('_')[0] + " (Channel " + hwChannel.ToString() + ")";
        }

        /// <summary>
        /// Enumerates all channels again through the driver singleton and sets the device as
        /// plugged in only if one of them compares equal via Equals, copying that entry's channel
        /// name; with no match the flag ends false and the old name is kept.
        /// </summary>
        public override void CheckPluggedIn()
        {
            List<IDevice> deviceList = SoftingDriver.Instance.getDeviceList();

            _isPluggedIn = false;
            foreach (IDevice device in deviceList)
            {
                if (device.Equals(this))
                {
                    SoftingDevice softingDevice = (SoftingDevice)device;
                    _channelName = softingDevice._channelName;
                    _isPluggedIn = true;
                }
            }
        }

        public override bool HasWarnings
        {
            get
            {
                return false;
            }
        }

        public override string Warnings
        {
            get
            {
                return "";
            }
        }

        public override bool isPluggedIn
        {
            get { return _isPluggedIn; }
        }
        public override bool SupportsSilentMode
        {
            get
            {
                return false;
            }
        }


        /// <summary>
        /// Sends either a remote request carrying only identifier and DLC or a data frame with its
        /// payload. A nonzero library result becomes a CANHardwareException, but that and any other
        /// exception are caught below and shown in a message box, so callers never see a failure.
        /// </summary>
        public override void SendCan(CanMessageData msg)
        {
            int res = 0;
            int frameFormat = 0;
            try
            {
                if (msg.isExtended)
                {
                    frameFormat = Extended_Identifier;
                }
                else
                {
                    frameFormat = Standard_Identifier;
                }
                if (msg.isRemoteFrame == true)
                {
                    res = _hChannel.CANL2_send_remote(msg.CanId_29bit, frameFormat, (int)msg.Dlc);
                    if (res != 0)
                    {
                        throw new CANHardwareException("CANL2_send_remote: " + res.ToString());
                    }
                }
                else
                {
                    res = _hChannel.CANL2_send_data(msg.CanId_29bit, frameFormat, (int)msg.Dlc, msg.CanData);
                    if (res != 0)
                    {
                        throw new CANHardwareException("CANL2_send_data: " + res.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                ModernMessageBox.Show(ex.ToString());
            }
        }
        public override void StopListening()
        {
            _isGeneratingEvents = false;
        }

        public override void StartListening()
        {
            _isGeneratingEvents = true;
        }

        /// <summary>
        /// Handler for the library's CANEvent: builds one CanMessageData from param, then sets
        /// direction, remote, extended or error flags by event type before raising CanMessageEvent.
        /// State events raise onCANChipStateChange instead, and unlisted types are ignored.
        /// </summary>
        public void OnCanEvent(PARAM_CLASS param, int type)
        {
            CanMessageData data = new CanMessageData();

            if (_isGeneratingEvents == false)
            {
                return;
            }

            // Timestamp divided by 1e6, e.g. 2500000 becomes 2.5.
            data.Time = param.Time / 1e6;

            data.SoftwareChannel = this.SoftwareChannel;
            data.CanId_29bit = param.Ident;
            data.Dlc = (uint)param.DataLength;
            data.TXRX = "Rx";
            // Copies no more bytes than CanData holds, even if DataLength is larger.
            for (int i = 0; i < param.DataLength && i < data.CanData.Length; i++) { data.CanData[i] = param.RCV_data[i]; }

            switch (type)
            {
                case CANL2Channel.TYP_RCV_DATA:
                    // Handlers receive the same object that ClearData is called on as soon as they
                    // return, so anything they need later must be copied during the call.
                    if (CanMessageEvent != null) { CanMessageEvent(data); }
                    data.ClearData();
                    break;
                case CANL2Channel.TYP_RCV_REMOTE:
                    data.isRemoteFrame = true;
                    if (CanMessageEvent != null) { CanMessageEvent(data); }
                    data.ClearData();
                    break;
                case CANL2Channel.TYP_TRM_DATA:
                    data.TXRX = "Tx";
                    if (CanMessageEvent != null) { CanMessageEvent(data); }
                    data.ClearData();
                    break;
                case CANL2Channel.TYP_STATE:
                    ChipInfo chipInfo = new ChipInfo();
                    chipInfo.CHANNEL = this.SoftwareChannel;
                    // Maps the library bus state to ECHIPSTATE; any state other than warning,
                    // error or OK is reported as NEVER_SET.
                    switch (param.Bus_state)
                    {
                        case CANL2Channel.CAN_WARN:
                            chipInfo.CHIPSTATE = ECHIPSTATE.EPRO_CHIPSTAT_BUSWARNING; //warning limit reached
                            break;
                        case CANL2Channel.CAN_ERR:
                            chipInfo.CHIPSTATE = ECHIPSTATE.EPRO_CHIPSTAT_BUSERROR; //error passive status
                            break;
                        case CANL2Channel.CAN_OK:
                            chipInfo.CHIPSTATE = ECHIPSTATE.EPRO_CHIPSTAT_OK; //back to normal
                            break;
                        default:
                            chipInfo.CHIPSTATE = ECHIPSTATE.EPRO_CHIPSTAT_NEVER_SET;
                            break;
                    }

                    if (onCANChipStateChange != null) { onCANChipStateChange(chipInfo); }

                    break;
                case CANL2Channel.TYP_RCV_BRIEF:
                    data.isRemoteFrame = true;
                    data.TXRX = "Tx";
                    if (CanMessageEvent != null) { CanMessageEvent(data); }
                    data.ClearData();
                    break;
                case CANL2Channel.TYP_RCV_DATA_XTD:
                    data.isExtended = true;
                    if (CanMessageEvent != null) { CanMessageEvent(data); }
                    data.ClearData();
                    break;
                case CANL2Channel.TYP_TRM_DATA_XTD:
                    data.isExtended = true;
                    data.TXRX = "Tx";
                    if (CanMessageEvent != null) { CanMessageEvent(data); }
                    data.ClearData();
                    break;
                case CANL2Channel.TYP_TRM_REMOTE_XTD:
                    data.isExtended = true;
                    data.isRemoteFrame = true;
                    data.TXRX = "Tx";
                    if (CanMessageEvent != null) { CanMessageEvent(data); }
                    data.ClearData();
                    break;
                case CANL2Channel.TYP_RCV_REMOTE_XTD:
                    data.isRemoteFrame = true;
                    data.isExtended = true;
                    if (CanMessageEvent != null) { CanMessageEvent(data); }
                    data.ClearData();
                    break;
                case CANL2Channel.TYP_ERROR:
                    data.isErrorFrame = true;
                    if (CanMessageEvent != null) { CanMessageEvent(data); }
                    data.ClearData();
                    break;
                // Shows an error box and then throws out of OnCanEvent to whatever raised
                // CANEvent.
                case CANL2Channel.TYP_NONEXITING:
                    ModernMessageBox.Show("Sending/Receiving not successful!", "Softing sending/Receiving Error",
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    throw new CANHardwareException("CANL2_read_ac");
                // GoOffBus returns at once if isOnBus is already false and throws if
                // reinitialization fails.
                case CANL2Channel.TYP_NOTINITED:
                    ModernMessageBox.Show("Softing HW not initialized");
                    this.GoOffBus();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Fills _L2Config from the inherited Bitrate and SamplePoint. CalculateBusParams supplies
        /// segment lengths, sample setting and SJW through its ref arguments, and GetPrescaler
        /// supplies the prescaler, throwing for a combination it has no entry for. Nothing reaches
        /// the hardware here.
        /// </summary>
        private void SetUpBus()
        {
            uint Tsegment1_predefined = 0;
            uint Tsegment2_predefined = 0;
            uint SP_position = 0;
            uint bits_SJW_predefined = 0;
            this.CalculateBusParams(SamplePoint, Bitrate, ref Tsegment1_predefined, ref Tsegment2_predefined, ref SP_position, ref bits_SJW_predefined);

            _L2Config.s32Prescaler = GetPrescaler(this.Bitrate);
            _L2Config.s32Tseg1 = (int)Tsegment1_predefined;
            _L2Config.s32Tseg2 = (int)Tsegment2_predefined;
            _L2Config.s32Sam = (int)SP_position;
            _L2Config.s32Sjw = (int)bits_SJW_predefined;

            _L2Config.s32AccCodeStd = 0x0;          //accept all
            _L2Config.s32AccMaskStd = 0x0;
            _L2Config.s32AccCodeXtd = 0x0;
            _L2Config.s32AccMaskXtd = 0x0;
            _L2Config.s32OutputCtrl = 0xfb;
            _L2Config.bEnableAck = 1;               //1 = active
            _L2Config.bEnableErrorframe = 1;
        }
        /// <summary>
        /// Requires the device to be plugged in, rebuilds _L2Config from the current bitrate and
        /// sample point, then attaches the channel by name. A bitrate or sample point changed
        /// afterwards takes effect only after OpenChannel runs again.
        /// </summary>
        public override void OpenChannel()
        {
            if (_isPluggedIn == false)
            {
                throw new CANHardwareException("Error opening channel because " + Name + " Serial No." + SerialNumber + " is not plugged in");
            }

            SetUpBus();

            int res;
            res = _hChannel.INIL2_intitialize_channel(_channelName);   //assign CAN channel to device
            if (res != (int)ReturnValues.CANL2_OK)
            {
                throw new CANHardwareException("Error opening Softing channel: INIL2_intitialize_channel() returned " + res.ToString());
            }
        }


        /// <summary>
        /// Applies _L2Config in FIFO mode; a second call while on the bus does nothing. isOnBus is
        /// set only after the library reports success, so a failed attempt leaves the device off
        /// the bus and can be retried.
        /// </summary>
        public override void GoOnBus()
        {
            if (isOnBus) { return; }

            int res = _hChannel.CANL2_initialize_fifo_mode(_L2Config);
            if (res != (int)ReturnValues.CANL2_OK)   //initialize CANL2 with this configuration
            {
                throw new CANHardwareException("Trouble going on bus: CANL2_initialize_fifo_mode() returned " + res.ToString());
            }

            isOnBus = true;
        }

        /// <summary>
        /// Reinitializes the channel to leave the bus; if that fails, isOnBus stays true and the
        /// exception propagates.
        /// </summary>
        public override void GoOffBus()
        {
            if (isOnBus == false) { return; }

            int res = _hChannel.CANL2_reinitialize();
            if (res != (int)ReturnValues.CANL2_OK)
            {
                throw new CANHardwareException("Softing going off bus trouble. Error msg: " + res.ToString());
            }

            isOnBus = false;
        }

        /// <summary>
        /// Clears the event gate before closing so OnCanEvent stops forwarding; any exception from
        /// closing is swallowed.
        /// </summary>
        public override void Close()
        {
            try
            {
                _isGeneratingEvents = false;
                _hChannel.INIL2_close_channel();
            }
            catch (Exception)
            {
            }
        }

        public override void RequireChipStateEvent()
        {
        }


        public override event NewCanMsgDelegate CanMessageEvent;
        public override event CANChipStateChangeDelegate onCANChipStateChange;
        public override event DeviceUnplugged onDeviceUnplugged;
        public override event ForceCANtraceToGoOffBus forceCANtraceToGoOffBusHandle;




        public override string[] PossibleBitrates
        {
            get
            {
                return _possibleBitRates;
            }
        }

        public override bool SupportsCanFD
        {
            get { return false; }
        }

        public override string[] PossibleCanFdNominalBitrates
        {
            get
            {
                return new string[] { };
            }
        }

        public override string[] PossibleCanFdDataBitrates
        {
            get
            {
                return new string[] { };
            }
        }

        /// <summary>
        /// Sample-point choices for a bitrate string, written with a comma as decimal separator,
        /// exactly as GetPrescaler compares them. Most rates offer two; 83333, 20000 and 10000
        /// offer one, and any other string throws.
        /// </summary>
        public override string[] GetPossibleSamplingPoints(string BitRateString)
        {
            string[] pts = new string[2];

            if (BitRateString == "1000000")
            {
                pts[0] = "75";
                pts[1] = "62,5";
            }
            else if (BitRateString == "800000")
            {
                pts[0] = "80";
                pts[1] = "60";
            }
            else if (BitRateString == "500000")
            {
                pts[0] = "87,5";
                pts[1] = "62,5";
            }
            else if (BitRateString == "250000")
            {
                pts[0] = "87,5";
                pts[1] = "62,5";
            }
            else if (BitRateString == "125000")
            {
                pts[0] = "87,5";
                pts[1] = "62,5";
            }
            else if (BitRateString == "100000")
            {
                pts[0] = "87,5";
                pts[1] = "62,5";
            }
            else if (BitRateString == "83333")
            {
                pts = new string[1];
                pts[0] = "75";
            }
            else if (BitRateString == "50000")
            {
                pts[0] = "87,5";
                pts[1] = "62,5";
            }
            else if (BitRateString == "20000")
            {
                pts = new string[1];
                pts[0] = "87,5";
            }
            else if (BitRateString == "10000")
            {
                pts = new string[1];
                pts[0] = "68";
            }
            else
            {
                throw new CANHardwareException("Invalid bitrate passed to GetPossibleSamplingPoints()");
            }
            return pts;
        }

        /// <summary>
        /// Looks up the prescaler from bitrate and the current SamplePoint. For rates with two
        /// sample points, "62,5" doubles the value, e.g. 250000 gives 2 at "87,5" and 4 at "62,5".
        /// A sample point not listed for that rate falls through to the exception, while 1000000,
        /// 800000, 83333, 20000 and 10000 ignore it.
        /// </summary>
        private int GetPrescaler(uint bitrate)
        {
            if (bitrate == 1000000)
            {
                return 1;
            }

            if (bitrate == 800000)
            {
                return 1;
            }

            if (bitrate == 500000)
            {
                if (SamplePoint == "87,5")
                {
                    return 1;
                }
                else if (SamplePoint == "62,5")
                {
                    return 2;
                }
            }

            if (bitrate == 250000)
            {
                if (SamplePoint == "87,5")
                {
                    return 2;
                }
                else if (SamplePoint == "62,5")
                {
                    return 4;
                }
            }

            if (bitrate == 125000)
            {
                if (SamplePoint == "87,5")
                {
                    return 4;
                }
                else if (SamplePoint == "62,5")
                {
                    return 8;
                }
            }

            if (bitrate == 100000)
            {
                if (SamplePoint == "87,5")
                {
                    return 5;
                }
                else if (SamplePoint == "62,5")
                {
                    return 10;
                }
            }

            if (bitrate == 83333)
            {
                return 12;
            }

            if (bitrate == 50000)
            {
                if (SamplePoint == "87,5")
                {
                    return 10;
                }
                else if (SamplePoint == "62,5")
                {
                    return 20;
                }
            }

            if (bitrate == 20000)
            {
                return 25;
            }

            if (bitrate == 10000)
            {
                return 32;
            }

            throw new CANHardwareException("Invalid bitrate passed to GetPrescaler()");
        }




        #region Dispose pattern code
        bool _disposed = false;

        /// <summary>
        /// Only the first call does work: with disposing true it closes the channel, then marks the
        /// object disposed and calls the base implementation; later calls only write the trace
        /// line.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Trace.WriteLine("SoftingDevice::Dispose(" + disposing.ToString() + ")");

            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                Close();
            }

            _disposed = true;



            // Call base class implementation.
            base.Dispose(disposing);
        }



        public override int ThreadsRunning
        {
            get { return 0; }
        }
        #endregion
    }
}
