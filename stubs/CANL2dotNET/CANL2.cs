// Stand-in for the .NET API of the CAN card driver (CANL2dotNET): a card with a few virtual
// channels on one virtual bus. A frame written on one channel is confirmed to its sender as
// sent and received by every other channel that is on bus; going on bus reports the controller
// state. Events come on a driver thread, as from a card.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace CANL2dotNET
{
    public enum ReturnValues
    {
        CANL2_OK = 0,
        CANL2_ERR = -1,
        CANL2_SharingError = -2,
        CANL2_NotInitialized = -3,
        CANL2_UnknownChannel = -4
    }

    /// <summary>
    /// One channel of the card as the channel list gives it.
    /// </summary>
    public struct CHDSNAPSHOT
    {
        public string ChannelName;
        public uint u32PhysCh;
        public uint u32Serial;
    }

    /// <summary>
    /// Bus parameters for going on bus.
    /// </summary>
    public class L2CONFIG
    {
        public int s32Prescaler;
        public int s32Tseg1;
        public int s32Tseg2;
        public int s32Sam;
        public int s32Sjw;
        public int s32AccCodeStd;
        public int s32AccMaskStd;
        public int s32AccCodeXtd;
        public int s32AccMaskXtd;
        public int s32OutputCtrl;
        public int bEnableAck;
        public int bEnableErrorframe;
    }

    /// <summary>
    /// What an event carries: time stamp in µs, identifier, data, bus state.
    /// </summary>
    public class PARAM_CLASS
    {
        public ulong Time;
        public uint Ident;
        public int DataLength;
        public byte[] RCV_data = new byte[8];
        public int Bus_state;
    }

    /// <summary>
    /// A handle on one channel of the card.
    /// </summary>
    public class CANL2Channel
    {
        public const int TYP_RCV_DATA = 1;
        public const int TYP_RCV_REMOTE = 2;
        public const int TYP_TRM_DATA = 3;
        public const int TYP_STATE = 4;
        public const int TYP_RCV_BRIEF = 5;
        public const int TYP_RCV_DATA_XTD = 6;
        public const int TYP_TRM_DATA_XTD = 7;
        public const int TYP_TRM_REMOTE_XTD = 8;
        public const int TYP_RCV_REMOTE_XTD = 9;
        public const int TYP_ERROR = 10;
        public const int TYP_NONEXITING = 11;
        public const int TYP_NOTINITED = 12;
        public const int TYP_TRM_REMOTE = 13;

        public const int CAN_OK = 0;
        public const int CAN_WARN = 1;
        public const int CAN_ERR = 2;

        public delegate void CANEventDelegate(PARAM_CLASS param, int type);
        public event CANEventDelegate CANEvent;

        private string _channel;
        private bool _onBus;

        /// <summary>
        /// Lists the card's channels: count in, the number found out.
        /// </summary>
        public int CANL2_get_all_CAN_channels(ref uint count, ref CHDSNAPSHOT[] channels)
        {
            uint found = (uint)VirtualBus.ChannelNames.Length;
            if (channels == null || channels.Length < found)
                Array.Resize(ref channels, (int)Math.Max(found, count));
            for (int i = 0; i < found; i++)
                channels[i] = new CHDSNAPSHOT { ChannelName = VirtualBus.ChannelNames[i], u32PhysCh = (uint)(i + 1), u32Serial = VirtualBus.Serial };
            count = found;
            return (int)ReturnValues.CANL2_OK;
        }

        public int INIL2_intitialize_channel(string channelName)
        {
            if (Array.IndexOf(VirtualBus.ChannelNames, channelName) < 0)
                return (int)ReturnValues.CANL2_UnknownChannel;
            if (!VirtualBus.Claim(channelName, this))
                return (int)ReturnValues.CANL2_SharingError;
            _channel = channelName;
            return (int)ReturnValues.CANL2_OK;
        }

        public int INIL2_close_channel()
        {
            CANL2_reinitialize();
            if (_channel != null)
                VirtualBus.Release(_channel, this);
            _channel = null;
            return (int)ReturnValues.CANL2_OK;
        }

        /// <summary>
        /// Goes on bus; the controller then reports its state.
        /// </summary>
        public int CANL2_initialize_fifo_mode(L2CONFIG config)
        {
            if (_channel == null)
                return (int)ReturnValues.CANL2_NotInitialized;
            // Only these three timing values are checked, and none of the configuration takes
            // effect. Acceptance code and mask, sampling, SJW and output control change nothing,
            // so every on-bus channel receives every frame, where a CAN controller filters
            // received frames by its acceptance code and mask.
            if (config.s32Prescaler <= 0 || config.s32Tseg1 <= 0 || config.s32Tseg2 <= 0)
                return (int)ReturnValues.CANL2_ERR;
            _onBus = true;
            // The reported state is fixed at CAN_OK, and no warning or error state is ever posted
            // later.
            VirtualBus.Post(this, TYP_STATE, new PARAM_CLASS { Time = VirtualBus.Now, Bus_state = CAN_OK });
            return (int)ReturnValues.CANL2_OK;
        }

        public int CANL2_reinitialize()
        {
            _onBus = false;
            return (int)ReturnValues.CANL2_OK;
        }

        public int CANL2_send_data(uint ident, int format, int dataLength, byte[] data)
        {
            return Send(ident, format == 1, false, dataLength, data);
        }

        public int CANL2_send_remote(uint ident, int format, int dataLength)
        {
            return Send(ident, format == 1, true, dataLength, null);
        }

        private int Send(uint ident, bool extended, bool remote, int dataLength, byte[] data)
        {
            if (_channel == null || !_onBus)
                return (int)ReturnValues.CANL2_NotInitialized;
            if (dataLength < 0 || dataLength > 8)
                return (int)ReturnValues.CANL2_ERR;
            ulong time = VirtualBus.Now;
            int sent = remote ? (extended ? TYP_TRM_REMOTE_XTD : TYP_TRM_REMOTE) : (extended ? TYP_TRM_DATA_XTD : TYP_TRM_DATA);
            int received = remote ? (extended ? TYP_RCV_REMOTE_XTD : TYP_RCV_REMOTE) : (extended ? TYP_RCV_DATA_XTD : TYP_RCV_DATA);
            // Frames only reach the other channels on bus in this process. A send succeeds and is
            // confirmed even when no other channel is on bus, whereas on a CAN bus a frame that no
            // node acknowledges raises an acknowledgement error.
            VirtualBus.Post(this, sent, Frame(time, ident, dataLength, data, remote));
            foreach (CANL2Channel other in VirtualBus.OnBusChannels())
                if (other != this)
                    VirtualBus.Post(other, received, Frame(time, ident, dataLength, data, remote));
            return (int)ReturnValues.CANL2_OK;
        }

        private static PARAM_CLASS Frame(ulong time, uint ident, int dataLength, byte[] data, bool remote)
        {
            PARAM_CLASS param = new PARAM_CLASS { Time = time, Ident = ident, DataLength = dataLength };
            if (!remote && data != null)
                Array.Copy(data, param.RCV_data, Math.Min(dataLength, data.Length));
            return param;
        }

        internal bool IsOnBus
        {
            get { return _onBus; }
        }

        internal void Raise(PARAM_CLASS param, int type)
        {
            CANEventDelegate handler = CANEvent;
            if (handler != null)
                handler(param, type);
        }
    }

    /// <summary>
    /// The card's channels and the bus they share; events are delivered in order on one thread.
    /// </summary>
    internal static class VirtualBus
    {
        public static readonly string[] ChannelNames = { "VCAN_1", "VCAN_2", "VCAN_3", "VCAN_4" };
        public const uint Serial = 10001;

        private static readonly Dictionary<string, CANL2Channel> _claimed = new Dictionary<string, CANL2Channel>();
        private static readonly BlockingCollection<Action> _events = new BlockingCollection<Action>();
        private static readonly Stopwatch _clock = Stopwatch.StartNew();

        static VirtualBus()
        {
            Thread driver = new Thread(() => { foreach (Action e in _events.GetConsumingEnumerable()) e(); });
            driver.IsBackground = true;
            driver.Name = "Virtual CAN card";
            driver.Start();
        }

        /// <summary>
        /// Microseconds since the card started.
        /// </summary>
        public static ulong Now
        {
            get { return (ulong)(_clock.ElapsedTicks * 1000000.0 / Stopwatch.Frequency); }
        }

        public static bool Claim(string name, CANL2Channel channel)
        {
            lock (_claimed)
            {
                CANL2Channel owner;
                if (_claimed.TryGetValue(name, out owner) && owner != channel)
                    return false;
                _claimed[name] = channel;
                return true;
            }
        }

        public static void Release(string name, CANL2Channel channel)
        {
            lock (_claimed)
            {
                CANL2Channel owner;
                if (_claimed.TryGetValue(name, out owner) && owner == channel)
                    _claimed.Remove(name);
            }
        }

        public static List<CANL2Channel> OnBusChannels()
        {
            lock (_claimed)
            {
                List<CANL2Channel> channels = new List<CANL2Channel>();
                foreach (CANL2Channel channel in _claimed.Values)
                    if (channel.IsOnBus)
                        channels.Add(channel);
                return channels;
            }
        }

        public static void Post(CANL2Channel channel, int type, PARAM_CLASS param)
        {
            _events.Add(() => channel.Raise(param, type));
        }
    }
}
