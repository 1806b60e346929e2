/*
 * Drives one channel of a CANlib interface through the CANLib IDevice contract. OpenChannel opens
 * the channel and sets bit timing, filters, timer scale and transmit acknowledges. GoOnBus then
 * fetches the driver's event handle, and StartListening runs ReadLoop on a thread that waits on
 * that handle. ReadLoop drains received frames into CanMessageEvent and reports chip state changes
 * and fatal errors through events. Every native call made under staticLockObj is serialized across
 * all instances. The expected order is OpenChannel, GoOnBus, StartListening, then StopListening or
 * Close.
 */
using System;
using System.Threading;
using System.Diagnostics;
using System.Runtime.InteropServices;

using CANLib;

namespace KvaserCANLib
{
    public partial class CKvaserDevice : IDevice
    {
        /// <summary>
        /// Mirrors the Win32 wait return codes; ReadLoop casts the int from WaitForSingleObject to
        /// this enum and handles only WAIT_TIMEOUT and WAIT_FAILED specially, treating every other
        /// value as a signalled event to drain.
        /// </summary>
        private enum WaitResults
        {
            WAIT_OBJECT_0 = 0,
            WAIT_ABANDONED = 0x00000080,
            WAIT_TIMEOUT = 0x00000102,//258 int.
            INFINITE = 0xFFFF,
            WAIT_FAILED = -1,
        }
        /// <summary>
        /// ReadLoop calls this with _eventHandle and a 50 ms timeout, so the run flag is rechecked
        /// at least every 50 ms even on a silent bus.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern int WaitForSingleObject(int handle, int timeOut);
        /// <summary>
        /// Loop flag read by ReadLoop on each pass; StartListening sets it, StopListening and Close
        /// clear it, and ReadLoop's finally clears it when the thread ends on its own.
        /// </summary>
        private bool _receiveThreadRun;
        private Thread _receiveThread;
        /// <summary>
        /// ReadLoop waits on whatever this holds, and only GoOnBus overwrites it with the driver's
        /// handle, so GoOnBus must run before StartListening.
        /// </summary>
        uint _eventHandle = 1;
        /// <summary>
        /// CANlib channel index used for channel-data queries and opening; -1 means no matching
        /// channel, as after the serial/name constructor or a failed CheckPluggedIn.
        /// </summary>
        int _kvaserChannel = -1;
        /// <summary>
        /// Open channel handle, -100 while closed; negative values returned by canOpenChannel are
        /// canStatus codes, which OpenChannel casts for its error text.
        /// </summary>
        Int32 _kvaserHandle = -100;
        /// <summary>
        /// Used only by the SupportsCanFD probe, which opens and closes its own handle so the main
        /// handle is untouched.
        /// </summary>
        Int32 _kvaserHandleCanFd = -100;
        private bool _isPluggedIn;
        private bool _warningNoInitAccess;
        private bool _disposed;
        /// <summary>
        /// Static, so one lock serializes native calls from every device and every reader thread in
        /// the process.
        /// </summary>
        static object staticLockObj = new object();//Really don't want the kvaser thing multithreading!

        //from canstat.h
        public const int WM__CANLIB = 0x400 + 50;
        public const int canVERSION_CANLIB32_VERSION = 0;
        public const int canVERSION_CANLIB32_PRODVER = 1;
        public const int canOBJBUF_TYPE_AUTO_RESPONSE = 1;
        public const int canOBJBUF_TYPE_PERIODIC_TX = 2;
        public const int canOBJBUF_AUTO_RESPONSE_RTR_ONLY = 1;

        //CANCHIP STATES:
        uint uiprevChipStateFlags;
        //Possible bitrates
        string[] possibleBitRates = { "1000000", "800000", "500000", "250000", "125000", "100000", "83333", "50000", "20000", "10000", "5000" };
        //FD Frequencies
        string[] possibleFdNominalBitRates = { "1000000", "800000", "500000", "250000"};
        //FD Data Frequencies
        string[] possibleFdDataBitRates = { "8 Mbit/s, 60%", "5 Mbit/s, 62,5%", "4 Mbit/s, 70%", "2 Mbit/s, 75%", "1 Mbit/s, 80%"};
        /// <summary>
        /// Same as the full FD data list without the 8 Mbit/s entry; PossibleCanFdDataBitrates
        /// returns it for four specific channel-data values.
        /// </summary>
        string[] possibleHybridFdDataBitRates = { "5 Mbit/s, 62,5%", "4 Mbit/s, 70%", "2 Mbit/s, 75%", "1 Mbit/s, 80%" };



        /// <summary>
        /// Fills Name as "&lt;description&gt; (Channel &lt;n&gt; )" from two channel-data queries
        /// and reads the serial from hardware. Only the description query's status decides
        /// _isPluggedIn; the channel-number query's result is ignored.
        /// </summary>
        public CKvaserDevice(int ChannelNumber)
        {
            uint ch = 0;
            String strbuff = "";
            canStatus status = KvaserDriver.Instance.canGetChannelData(ChannelNumber, canCHANNELDATA_DEVDESCR_ASCII, ref strbuff);
            KvaserDriver.Instance.canGetChannelData(ChannelNumber, canCHANNELDATA_CHAN_NO_ON_CARD, ref ch);
            this.Name = strbuff + " (Channel " + ch.ToString() + " )";
            _kvaserChannel = ChannelNumber;
            // HardwareSerialNumber queries _kvaserChannel, so the channel must be assigned on the
            // line above first.
            this.SerialNumber = this.HardwareSerialNumber;
            if (status == canStatus.canOK)
            {
                _isPluggedIn = true;
            }
            else
            {
                _isPluggedIn = false;
            }


        }

        /// <summary>
        /// Builds a device from identity alone; it stays unplugged with channel -1 until
        /// CheckPluggedIn finds an equal device in the driver list.
        /// </summary>
        public CKvaserDevice(String SerialNumber, String Name)
        {
            this.Name = Name;
            this.SerialNumber = SerialNumber;
            _isPluggedIn = false;
        }
        /// <summary>
        /// Resets to unplugged, then scans the driver's current device list and copies the channel
        /// of any entry equal to this one. If several match, the last one wins. A missing native
        /// DLL leaves the device unplugged instead of throwing.
        /// </summary>
        public override void CheckPluggedIn()
        {
            _isPluggedIn = false;
            _kvaserChannel = -1;
            try
            {
                foreach (IDevice device in KvaserDriver.Instance.getDeviceList())
                {
                    if (device.Equals(this))
                    {
                        CKvaserDevice dev = (CKvaserDevice)device;
                        _isPluggedIn = true;
                        _kvaserChannel = dev._kvaserChannel;
                    }
                }
            }
            catch (System.DllNotFoundException)
            {
                //Do nothing, since there's then no device plugged in...
            }
        }

        /// <summary>
        /// True only after OpenChannel had to fall back to opening without init access; Close
        /// resets it.
        /// </summary>
        override public bool HasWarnings { get { return _warningNoInitAccess; } }

        override public String Warnings
        {
            get
            {
                if (_warningNoInitAccess)
                {
                    return "No init-access, cannot change bitrate";
                }
                else
                {
                    return "";
                }
            }
        }


        /// <summary>
        /// Reads channel-data item 7 as a 64-bit value and returns it in decimal, so a query that
        /// writes nothing yields "0".
        /// </summary>
        public string HardwareSerialNumber
        {
            get 
            {

                //Kvaser is an idiot, casts both UInt 32 and UInt64 to UInt64, so we need to save as 64...
                UInt64 buf = 0;
                MyImportedKvaserDll._canGetChannelData_uquad(_kvaserChannel, 7, ref buf, 8);
                if (buf.ToString() == "")
                {
                    buf = 0;
                }
                return buf.ToString();
            }
        }
        public override bool isPluggedIn { get { return _isPluggedIn; } }
        public override event NewCanMsgDelegate CanMessageEvent;
        public override event DeviceUnplugged onDeviceUnplugged;
        public override event CANChipStateChangeDelegate onCANChipStateChange;
        public override event ForceCANtraceToGoOffBus forceCANtraceToGoOffBusHandle;


        /// <summary>
        /// Reads channel-data item 1 as 64-bit flags and reports silent support if bit 0x10000 or
        /// bit 0x200000 is set; for example, flags 0x200000 fail the first test and pass the
        /// second. A missing native DLL gives false.
        /// </summary>
        public override bool SupportsSilentMode
        {
            get
            {
                UInt64 drivFlags = 0;

                bool silentMode = false;
                try
                {
                    MyImportedKvaserDll._canGetChannelData_uquad(_kvaserChannel, 1, ref drivFlags, 8);




                if ((drivFlags & 0x10000) != 0)
                {
                    silentMode = true;
                }
                else
                {
                    if ((drivFlags & 0x200000) != 0)
                    {
                        silentMode = true;
                    }
                }

                }
                catch(DllNotFoundException ex)
                {
                    return false;
                }

                return silentMode;
            }
        }





        /// <summary>
        /// Builds the CANlib flag word from the message. An extended remote frame on a classic
        /// channel gives canMSG_EXT | canMSG_RTR. FDF is added only when this channel is configured
        /// for FD and the message asks for it, and BRS only inside that case. A full transmit
        /// buffer is not treated as an error, so the call returns normally.
        /// </summary>
        public override void SendCan(CanMessageData msg)
        {
            UInt32 flags = 0;
            if (msg.isExtended)
            {
                flags = canMSG_EXT;
            }
            else
            {
                flags = canMSG_STD;
            }
            if (msg.isRemoteFrame)
            {
                flags |= canMSG_RTR;
            }
            if ((isCanFd == true) && msg.isFDFormatIndicator == true)
            {
                flags |= canFDMSG_FDF;
                if (msg.isBitRateSwitch == true)
                {
                    flags |= canFDMSG_BRS;
                }
            }

            canStatus stat;
            lock (staticLockObj)
            {
                // The write and its status check share the lock, so the status belongs to this
                // write and no other channel's native call can run in between.
                stat = MyImportedKvaserDll.canWrite(_kvaserHandle, (int)msg.CanId_29bit, msg.CanData, msg.Dlc, flags);
                if ((stat != canStatus.canOK) && (stat != (canStatus.canERR_TXBUFOFL)))
                {
                    throw new KvaserHWException("Error sending message, ch:" + msg.SoftwareChannel.ToString() + " " + stat.ToString());
                }
            }
        }

        /// <summary>
        /// Thin pass-through for integer-valued I/O controls on the open handle; the driver may
        /// write back into val, and any non-OK status throws.
        /// </summary>
        public void canIoCtl(UInt32 func, ref UInt32 val)
        {
            canStatus stat;
            lock (staticLockObj)
            {
                stat = MyImportedKvaserDll._canIoCtl_uint(_kvaserHandle, func, ref val, sizeof(UInt32));
                if (stat != canStatus.canOK)
                {
                    throw new KvaserHWException("Error canIOCtrl, " + stat.ToString());
                }
            }
        }
        /// <summary>
        /// Same pass-through for the user I/O port structure, passed by reference with a declared
        /// size of 8 bytes.
        /// </summary>
        public void canIoCtl(UInt32 func, ref canUserIoPortData val)
        {
            canStatus stat;
            lock (staticLockObj)
            {
                stat = MyImportedKvaserDll._canIoCtl_uipd(_kvaserHandle, func, ref val, sizeof(UInt64));
                if (stat != canStatus.canOK)
                {
                    throw new KvaserHWException("Error canIOCtrl, " + stat.ToString());
                }
            }
        }


        /// <summary>
        /// Clears the run flag and waits up to 100 ms for ReadLoop, which notices within one 50 ms
        /// wait; the thread may still be running when this returns.
        /// </summary>
        public override void StopListening()
        {

            try
            {
                _receiveThreadRun = false;
                this._receiveThread.Join(100);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Creates a fresh AboveNormal-priority reader thread on each call. The run flag is set
        /// before Start so ReadLoop's while test passes on entry.
        /// </summary>
        public override void StartListening()
        {

            try
            {
                this._receiveThread = new Thread(new ThreadStart(ReadLoop));
                this._receiveThread.Priority = ThreadPriority.AboveNormal;
                this._receiveThread.Name = "Reading From Kvaser thread channel" + _kvaserChannel.ToString() + " Serial Number " + this.SerialNumber;
                this._receiveThreadRun = true;

                this._receiveThread.Start();
                System.Threading.Thread.Sleep(1);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Counts reader threads currently inside ReadLoop; incremented on entry and decremented in
        /// ReadLoop's finally.
        /// </summary>
        int m_threadsRunning = 0;
        override public int ThreadsRunning
        {
            get
            {
                return m_threadsRunning;
            }
        }

        /// <summary>
        /// Waits up to 50 ms on the event handle, then on a signal reads frames under the lock
        /// until canERR_NOMSG or another non-OK status. After each frame it checks chip state and
        /// raises events outside the lock. Hardware, internal and wait failures throw
        /// KvaserHWException, which ends the thread and is reported as onDeviceUnplugged.
        /// </summary>
        public void ReadLoop()
        {
            try
            {
                m_threadsRunning++;

                // One instance is reused for every frame. The same object goes to every
                // CanMessageEvent call, and ClearData runs on it once the handlers return.
                CanMessageData msg = new CanMessageData();
                canStatus stat;
                Int32 id;
                UInt32 dlc;
                WaitResults res = WaitResults.WAIT_OBJECT_0;
                int ii = 0;
                UInt32 flags;
                UInt32 chipFlags = 0;
                UInt64 time;
                // 64 bytes holds the largest CAN FD payload, so one buffer serves classic and FD
                // frames.
                byte[] dataBuf = new byte[64];


                stat = canStatus.canERR__RESERVED;

                while (_receiveThreadRun)
                {
                    //Here we wait for an event:
                    res = (WaitResults)WaitForSingleObject((int)this._eventHandle, 50);
                    // Rechecked after the wait so a stop requested during the 50 ms wait exits
                    // without touching the driver.
                    if (_receiveThreadRun)
                    {

                        if (res == WaitResults.WAIT_TIMEOUT)
                        {
                            //Wait timedout... --- pass
                        }
                        else if (res == WaitResults.WAIT_FAILED)
                        {
                            throw new KvaserHWException("Wait Failed in Kvaser Read Thread (" + this.Name + ")");
                        }
                        else
                        {
                            //message ready for reading, or other event
                            while (true)
                            {//loop until no more messages (NOMSG)

                                lock (staticLockObj)
                                {
                                    // The lock covers only the native read and status calls; event
                                    // handlers below run without it, so a handler can call SendCan
                                    // without deadlocking.
                                    stat = MyImportedKvaserDll.canRead(_kvaserHandle, out id, dataBuf, out dlc, out flags, out time);
                                    if (stat == canStatus.canERR_NOMSG)
                                        break;
                                    else if (stat == canStatus.canERR_HARDWARE)
                                    {
                                        throw new KvaserHWException("Hardware error " + stat.ToString());
                                    }
                                    else if (stat == canStatus.canERR_INTERNAL)
                                    {
                                        throw new KvaserHWException("Hardware error " + stat.ToString());
                                    }
                                    else if (stat != canStatus.canOK)
                                        break;
                                    // Chip status is polled only after a successful read, so state
                                    // changes are seen only when a frame arrives.
                                    MyImportedKvaserDll.canReadStatus(_kvaserHandle, ref chipFlags);
                                }
                                //Find out if chip status has changed:
                                if ((chipFlags & (canSTAT_BUS_OFF | canSTAT_ERROR_PASSIVE | canSTAT_ERROR_WARNING | canSTAT_ERROR_ACTIVE)) != (uiprevChipStateFlags & (canSTAT_BUS_OFF | canSTAT_ERROR_PASSIVE | canSTAT_ERROR_WARNING | canSTAT_ERROR_ACTIVE)))
                                {
                                    //It has changed!
                                    //Create message:
                                    ChipInfo chipInfo = new ChipInfo();
                                    //Manipulate States:
                                    if ((chipFlags & (canSTAT_ERROR_PASSIVE)) != 0)
                                    {
                                        // Later checks overwrite earlier ones, so the priority is
                                        // ERR_ACTIVE, then EWARNING, then BUSOFF, then
                                        // ERROR_PASSIVE; flags with both bus-off and error-passive
                                        // set report BUSOFF.
                                        chipInfo.CHIPSTATE = CANLib.ECHIPSTATE.ERROR_PASSIVE;
                                    }
                                    if ((chipFlags & (canSTAT_BUS_OFF)) != 0)
                                    {
                                        chipInfo.CHIPSTATE = CANLib.ECHIPSTATE.BUSOFF;
                                    }
                                    if ((chipFlags & (canSTAT_ERROR_WARNING)) != 0)
                                    {
                                        chipInfo.CHIPSTATE = CANLib.ECHIPSTATE.EWARNING;
                                    }
                                    if ((chipFlags & (canSTAT_ERROR_ACTIVE)) != 0)
                                    {
                                        chipInfo.CHIPSTATE = CANLib.ECHIPSTATE.ERR_ACTIVE;
                                    }

                                    // Raised on the reader thread; handlers must marshal to a UI
                                    // thread themselves if needed.
                                    chipInfo.CHANNEL = this.SoftwareChannel;

                                    if (this.onCANChipStateChange != null)
                                    {
                                        this.onCANChipStateChange(chipInfo);
                                    }

                                    //Clear flags:
                                    uiprevChipStateFlags = chipFlags;
                                    chipFlags = 0;
                                }
                                // Only a canOK read gets here; any other status has thrown or
                                // ended the loop above.
                                if (stat == canStatus.canOK)
                                {
                                    // These fields are only ever set here, never reset; clearing
                                    // them between frames is left to the ClearData call at the end
                                    // of each pass.
                                    if ((flags & canMSG_EXT) > 0)
                                        msg.isExtended = true;
                                    if ((flags & canMSG_RTR) > 0)
                                        msg.isRemoteFrame = true;
                                    if ((flags & canMSG_ERROR_FRAME) > 0)
                                        msg.isErrorFrame = true;
                                    if (isCanFd == true)
                                        msg.isFDChannel = true;
                                    if ((flags & canFDMSG_FDF) > 0)
                                        msg.isFDFormatIndicator = true;
                                    if ((flags & canFDMSG_BRS) > 0)
                                        msg.isBitRateSwitch = true;
                                    if ((flags & 0x40000) > 0)
                                        msg.isFDErrorStateIndicator = true;
                                    msg.CanId_29bit = (uint)id;
                                    // OpenChannel sets the timer scale to 1, so time counts
                                    // microseconds and dividing by 1,000,000 gives seconds; a raw
                                    // 2,500,000 becomes 2.5.
                                    msg.Time = Convert.ToDouble(time) / 1000000.0;
                                    msg.Dlc = dlc;
                                    for (ii = 0; ii < msg.Dlc; ii++)
                                    {
                                        msg.CanData[ii] += dataBuf[ii];
                                    }
                                    msg.TXRX = "Rx";
                                    msg.SoftwareChannel = this.SoftwareChannel;
                                    // OpenChannel turns on transmit acknowledges, so frames this
                                    // channel sent come back through canRead with canMSG_TXACK and
                                    // are labelled "Tx".
                                    if ((flags & canMSG_TXACK) > 0)
                                    {
                                        msg.TXRX = "Tx";
                                    }
                                    if (CanMessageEvent != null)
                                        CanMessageEvent(msg);
                                    msg.ClearData();
                                }

                            }
                        } //END reading messages
                    }


                } //end while



            }
            catch (KvaserHWException ex)
            {
                // Every KvaserHWException in the loop, including a failed wait, is reported as an
                // unplug, and the thread ends.
                if (this.onDeviceUnplugged != null)
                    this.onDeviceUnplugged(this);
                return;
            }
            finally
            {
                // Runs on every exit path so the run flag and thread count always reflect that
                // this reader has stopped.
                this._receiveThreadRun = false;
                m_threadsRunning--;
            }
        }
        /// <summary>
        /// Needs a plugged-in device. It first opens with exclusive override and required init
        /// access, and if that fails, retries without init access and sets the no-init-access
        /// warning. It then applies bus output control and timing, accept-all filters, I/O control
        /// 13 with 0, a timer scale of 1 and transmit acknowledges. A failure at any step throws.
        /// </summary>
        public override void OpenChannel()
        {
            int flags = 0;
            if (!_isPluggedIn)
            {
                throw new KvaserHWException("Error opening channel because " + Name + " Serial No." + SerialNumber + " is not plugged in");
            }
            if (isCanFd == true)
            {
                flags |= canOPEN_CAN_FD;
            }

            flags |= canOPEN_OVERRIDE_EXCLUSIVE;
            flags |= canOPEN_REQUIRE_INIT_ACCESS;

            lock (staticLockObj)
            {
                _kvaserHandle = MyImportedKvaserDll.canOpenChannel(_kvaserChannel, flags);
                if (_kvaserHandle < 0)
                {
                    // The two init-access flags are alternatives, so the require bit is cleared
                    // before the no-init bit is set.
                    flags &= ~canOPEN_REQUIRE_INIT_ACCESS;
                    flags |= canOPEN_NO_INIT_ACCESS;
                    _kvaserHandle = MyImportedKvaserDll.canOpenChannel(_kvaserChannel, flags);
                    if (_kvaserHandle < 0)
                    {
                        throw new KvaserHWException("Error opening Channel, " + ((canStatus)_kvaserHandle).ToString());
                    }
                    else
                    {
                        _warningNoInitAccess = true;
                    }
                }
                else
                {
                    _warningNoInitAccess = false;
                }

                // SetUpBus and its setters take staticLockObj again on this same thread; Monitor
                // locks are re-entrant, so this nesting does not block.
                SetUpBus();

                canStatus stat;

                // Code 0 with mask 0 for both standard and extended IDs means no ID bit must
                // match, so every frame is received.
                stat = MyImportedKvaserDll.canAccept(_kvaserHandle, 0, canFILTER_SET_CODE_STD);
                if (stat != canStatus.canOK)
                {
                    throw new KvaserHWException("Error setting filter, " + stat.ToString());
                }
                stat = MyImportedKvaserDll.canAccept(_kvaserHandle, 0, canFILTER_SET_MASK_STD);
                if (stat != canStatus.canOK)
                {
                    throw new KvaserHWException("Error setting filter, " + stat.ToString());
                }
                stat = MyImportedKvaserDll.canAccept(_kvaserHandle, 0, canFILTER_SET_CODE_EXT);
                if (stat != canStatus.canOK)
                {
                    throw new KvaserHWException("Error setting filter, " + stat.ToString());
                }
                stat = MyImportedKvaserDll.canAccept(_kvaserHandle, 0, canFILTER_SET_MASK_EXT);
                if (stat != canStatus.canOK)
                {
                    throw new KvaserHWException("Error setting filter, " + stat.ToString());
                }

                UInt32 val = 0;
                stat = MyImportedKvaserDll._canIoCtl_uint(_kvaserHandle, 13, ref val, sizeof(UInt32));
                if (stat != canStatus.canOK)
                {
                    throw new KvaserHWException("Error setting filter, " + stat.ToString());
                }

                val = 1;
                stat = MyImportedKvaserDll._canIoCtl_uint(_kvaserHandle, canIOCTL_SET_TIMER_SCALE, ref val, sizeof(UInt32)); //timer scale is 1 us.
                if (stat != canStatus.canOK)
                {
                    throw new KvaserHWException("Error setting timer scale, " + stat.ToString());
                }

                val = 1;
                stat = MyImportedKvaserDll._canIoCtl_uint(_kvaserHandle, canIOCTL_SET_TXACK, ref val, sizeof(UInt32));//We want transmit acknowledges
                if (stat != canStatus.canOK)
                {
                    throw new KvaserHWException("Error setting transmit acknowledges, " + stat.ToString());
                }

            }

        }
        /// <summary>
        /// Goes On Bus and then confgures this object to route its recevied CAN messages to the device. Also disables any CAN Transmissions to the Device.
        /// </summary>
        public override void GoOnBus()
        {
            // Does nothing if already on bus. After canBusOn succeeds, it fetches the driver's
            // event handle into _eventHandle for ReadLoop. isOnBus is set only when both calls
            // succeed.
            if (!isOnBus)
            {
                lock (staticLockObj)
                {
                    canStatus err = MyImportedKvaserDll.canBusOn(_kvaserHandle);
                    if (err != canStatus.canOK)
                    {
                        throw new KvaserHWException("Error going On Bus, " + err.ToString());
                    }
                    if (err == canStatus.canOK)//This ALWAYS returns 0 even if we're unable to get the Handle! So we need a sequential call...
                    {
                        err = MyImportedKvaserDll._canIoCtl_uint(_kvaserHandle, canIOCTL_GET_EVENTHANDLE, ref this._eventHandle, sizeof(uint));
                        if (err != canStatus.canOK)
                        {
                            throw new KvaserHWException("Error canIoCtl, " + err.ToString());
                        }
                    }
                }
                isOnBus = true;
            }
        }
        /// <summary>
        /// Goes off bus.
        /// </summary>
        public override void GoOffBus()
        {
            // Does nothing if already off; isOnBus stays true when canBusOff fails.
            if (isOnBus)
            {
                lock (staticLockObj)
                {
                    canStatus err = MyImportedKvaserDll.canBusOff(_kvaserHandle);
                    if (err != canStatus.canOK)
                    {
                        throw new KvaserHWException("Error going Off Bus, " + err.ToString());
                    }
                }
                isOnBus = false;
            }
        }


        /// <summary>
        /// Best-effort teardown in which each stage swallows its own exceptions, so the later
        /// stages still run. It stops the reader with a 100 ms join, aborts and drops the thread
        /// reference, and closes the handle. Afterwards the handle is -100 and isOnBus is false, so
        /// a second call does the same work again without failing.
        /// </summary>
        public override void Close()
        {
            _warningNoInitAccess = false;
            try
            {
                if (this._receiveThreadRun)
                {
                    this._receiveThreadRun = false;
                    this._receiveThread.Join(100);
                }
            }
            catch (Exception ex) { }

            try
            {
                if (this._receiveThread != null)
                {
                    // Runs even when the join already let the thread finish; the reference is
                    // dropped either way so a later StartListening creates a new thread.
                    this._receiveThread.Abort();
                    this._receiveThread = null;
                }
            }
            catch (Exception ex) { }
            try
            {


                lock (staticLockObj)
                {
                    MyImportedKvaserDll.canClose(_kvaserHandle);
                    _kvaserHandle = -100;
                    this.isOnBus = false;
                }

            }
            catch (Exception ex) { }

        }
        /// <summary>
        /// Discards frames queued in the driver for this handle; throws on any non-OK status.
        /// </summary>
        public void FlushReceiveQueue()
        {
            lock (staticLockObj)
            {
                canStatus stat = MyImportedKvaserDll.canFlushReceiveQueue(_kvaserHandle);
                if (stat != canStatus.canOK)
                {
                    throw new KvaserHWException("Error flushing, " + stat.ToString());
                }
            }
        }
        /// <summary>
        /// Passes classic or nominal timing straight to the driver, with frequency in bit/s and
        /// segments in time quanta; throws on rejection.
        /// </summary>
        public void SetBusParams(int frequency, uint tseg1, uint tseg2, uint sjw, uint noSamp, uint syncmode)
        {
            lock (staticLockObj)
            {
                canStatus stat = MyImportedKvaserDll.canSetBusParams(_kvaserHandle, frequency, tseg1, tseg2, sjw, noSamp, syncmode);
                if (stat != canStatus.canOK)
                {
                    throw new KvaserHWException("Error Setting busparams, " + stat.ToString());
                }
            }
        }


        /// <summary>
        /// Sets the FD data-phase timing; SetUpBus passes the data bitrate in bit/s, such as
        /// 2,000,000 for a setting of 2.
        /// </summary>
        public void SetBusParamsFd(int frequency, uint tseg1, uint tseg2, uint sjw)
        {
            lock (staticLockObj)
            {
                canStatus stat = MyImportedKvaserDll.canSetBusParamsFd(_kvaserHandle, frequency, tseg1, tseg2, sjw);
                if (stat != canStatus.canOK)
                {
                    throw new KvaserHWException("Error Setting busparamsFd, " + stat.ToString());
                }
            }
        }
        /// <summary>
        /// Chooses silent or normal driver output from isSilent; SetUpBus calls it before any
        /// timing is set.
        /// </summary>
        public void SetBusOutputControl()
        {
            lock (staticLockObj)
            {
                canStatus stat;
                if (this.isSilent)
                {
                    stat = MyImportedKvaserDll.canSetBusOutputControl(_kvaserHandle, canDRIVER_SILENT);
                }
                else
                {
                    stat = MyImportedKvaserDll.canSetBusOutputControl(_kvaserHandle, canDRIVER_NORMAL);
                }
                if (stat != canStatus.canOK)
                {
                    throw new KvaserHWException("Error settings BusOutputControl, " + stat.ToString());
                }
            }
        }
        /// <summary>
        /// Applies output control first, outside the try, so its failure reaches OpenChannel. Next
        /// it computes segments and sets timing: nominal then data for FD, or a single classic
        /// setting. If the driver rejects a set call with KvaserHWException, it retries with zero
        /// segments, and a rejection there also propagates. Exceptions of other types from the
        /// calculation helpers are not caught.
        /// </summary>
        void SetUpBus()
        {
            SetBusOutputControl();

            try
            {
                uint tseg1 = 0;
                uint tseg2 = 0;
                uint sjw = 0;
                uint noSamp = 0;
                if (isCanFd == true)
                {
                    //Do FD
                    this.CalculateBusParamsFdNominal(CanFdNominalBitrate, ref tseg1, ref tseg2, ref noSamp, ref sjw);
                    this.SetBusParams((int)this.CanFdNominalBitrate, tseg1, tseg2, sjw, noSamp, 0);
                    //Do FD
                    this.CalculateBusParamsFdData(this.SamplePointFdData, (uint)this.CanFdDataBitrate * (uint)1000000, ref tseg1, ref tseg2, ref sjw);
                    this.SetBusParamsFd((int)this.CanFdDataBitrate * 1000000, tseg1, tseg2, sjw);
                }
                else
                {
                    //do can
                    this.CalculateBusParams(SamplePoint, Bitrate, ref tseg1, ref tseg2, ref noSamp, ref sjw);
                    this.SetBusParams((int)this.Bitrate, tseg1, tseg2, sjw, noSamp, 0);
                }
            }
            catch (KvaserHWException ex)
            {
                if (isCanFd == true)
                {
                    this.SetBusParams((int)this.CanFdNominalBitrate, 0, 0, 1, 1, 0);
                    this.SetBusParamsFd((int)this.CanFdDataBitrate * 1000000, 0, 0, 0);
                }
                else
                {
                    //The Kvaser hw designers decided to throw a hissy fit if a user selected a wrong bitrate, let's keep talking...
                    this.SetBusParams((int)this.Bitrate, 0, 0, 1, 1, 0);//for safety, something that actually works (famous last words...).
                }
            }

        }
        /// <summary>
        /// Returns the field's array itself, not a copy.
        /// </summary>
        public override string[] PossibleBitrates
        {
            get
            {
                return possibleBitRates;
            }
        }
        public override string[] PossibleCanFdNominalBitrates
        {
            get
            {
                return possibleFdNominalBitRates;
            }
        }
        /// <summary>
        /// Reads channel-data item 11. The four listed values select the list without 8 Mbit/s, any
        /// other value (including 0) selects the full list, and a missing native DLL gives an empty
        /// array.
        /// </summary>
        public override string[] PossibleCanFdDataBitrates
        {
            get
            {
                UInt64 drivFlags = 0;
                try
                {
                    MyImportedKvaserDll._canGetChannelData_uquad(_kvaserChannel, 11, ref drivFlags, 8);
                    switch (drivFlags)
                    {
                        case 2026405030340738:
                        case 2026405030331424:
                        case 2026405030340676:
                        case 2026405030303315:
                            return possibleHybridFdDataBitRates;

                        default:
                            return possibleFdDataBitRates;
                    }
                }
                catch (DllNotFoundException ex)
                {
                    return new string[0];
                }
            }
        }


        /// <summary>
        /// Reads channel-data item 11, and a value of 0 returns true without probing. Otherwise it
        /// opens the channel with canOPEN_CAN_FD and closes the result, reporting FD support by
        /// whether the open returned a non-negative handle.
        /// </summary>
        public override bool SupportsCanFD
        {
            get
            {
                UInt64 drivFlags = 0;
                try
                {
                    MyImportedKvaserDll._canGetChannelData_uquad(_kvaserChannel, 11, ref drivFlags, 8);
                }
                catch (DllNotFoundException ex)
                {
                    return false;
                }
                if (drivFlags == 0)
                {
                    return true;
                }
                _kvaserHandleCanFd = MyImportedKvaserDll.canOpenChannel(this._kvaserChannel, canOPEN_CAN_FD);
                if (_kvaserHandleCanFd < 0)
                {
                    MyImportedKvaserDll.canClose(_kvaserHandleCanFd);
                    return false;
                }
                else
                {
                    MyImportedKvaserDll.canClose(_kvaserHandleCanFd);
                    return true;
                }
            }
        }
        /// <summary>
        /// Fixed lookup keyed on the exact strings in possibleBitRates, returning sample points in
        /// percent with a comma decimal separator, such as "83333" giving {"75"}. Any other string
        /// returns {"0"}.
        /// </summary>
        public override string[] GetPossibleSamplingPoints(string BitRateString)
        {
            string[] myStrings;
            if (BitRateString == "1000000")
            {
                myStrings = new string[] { "75", "62,5" };
            }
            else if (BitRateString == "800000")
            {
                myStrings = new string[] { "80", "60" };
            }
            else if (BitRateString == "500000")
            {
                myStrings = new string[] { "87,5", "62,5" };
            }
            else if (BitRateString == "250000")
            {
                myStrings = new string[] { "87,5", "62,5" };
            }
            else if (BitRateString == "125000")
            {
                myStrings = new string[] { "87,5", "62,5" };
            }
            else if (BitRateString == "100000")
            {
                myStrings = new string[] { "87,5", "62,5" };
            }
            else if (BitRateString == "83333")
            {
                myStrings = new string[] { "75" };
            }
            else if (BitRateString == "50000")
            {
                myStrings = new string[] { "87,5", "62,5" };
            }
            else if (BitRateString == "20000")
            {
                myStrings = new string[] { "87,5", "62,5" };
            }
            else if (BitRateString == "10000")
            {
                myStrings = new string[] { "87,5", "62,5" };
            }
            else if (BitRateString == "5000")
            {
                myStrings = new string[] { "68" };
            }
            else
            {
                myStrings = new string[] { "0" };
            }
            return myStrings;
        }
        public override void RequireChipStateEvent()
        {
            // ReadLoop's next status comparison is then made against 0xFF instead of the last
            // reported state, so a change event follows whenever the masked state bits differ from
            // it.
            uiprevChipStateFlags = 0xFF;//Will trigger a chipstate message
        }


        /// <summary>
        /// Guarded so repeated calls do nothing. The first call closes the channel through Close
        /// before marking disposed and calling the base.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            System.Diagnostics.Trace.WriteLine("KvaserDevice::Dispose(" + disposing.ToString() + ")");

            if (this._disposed)
                return;

            this.Close();


            this._disposed = true;
            base.Dispose(disposing);
        }
    }
}
