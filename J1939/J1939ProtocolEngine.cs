using System.Threading;
using CANLib;

namespace J1939
{
    /// <summary>
    /// J1939 transport protocol for classic frames: a message longer than 8 bytes goes out as a
    /// broadcast announce (TP.CM BAM, PGN 0xEC00) followed by data packets (TP.DT, PGN 0xEB00)
    /// of a sequence number and 7 bytes, the last one padded with 0xFF.
    /// </summary>
    public class J1939ProtocolEngine : IProtocolEngine
    {
        private const uint ExtendedFlag = 0x80000000;
        private const uint ConnectionManagement = 0xEC;
        private const uint DataTransfer = 0xEB;
        private const byte BroadcastAnnounce = 32;
        private const int PacketGap = 50;

        public void ProcessNewCanFrame(CanMessageData msg)
        {
            // A broadcast is not answered, so incoming frames change nothing.
        }

        public void Send(CanMessageData msg, NewCanMsgDelegate sendFrame)
        {
            if (msg.Dlc <= 8 || msg.isFDFormatIndicator || !msg.isExtended)
            {
                sendFrame(msg);
                return;
            }
            uint id = msg.CanId_29bit;
            uint pgn = (id >> 8) & 0x3FFFF;
            if (((pgn >> 8) & 0xFF) < 240)
                pgn &= 0x3FF00;
            int packets = ((int)msg.Dlc + 6) / 7;

            CanMessageData announce = TransportFrame(msg, id, ConnectionManagement);
            byte[] cm = announce.CanData;
            cm[0] = BroadcastAnnounce;
            cm[1] = (byte)msg.Dlc;
            cm[2] = (byte)(msg.Dlc >> 8);
            cm[3] = (byte)packets;
            cm[4] = 0xFF;
            cm[5] = (byte)pgn;
            cm[6] = (byte)(pgn >> 8);
            cm[7] = (byte)(pgn >> 16);
            sendFrame(announce);

            for (int packet = 0; packet < packets; packet++)
            {
                Thread.Sleep(PacketGap);
                CanMessageData data = TransportFrame(msg, id, DataTransfer);
                data.CanData[0] = (byte)(packet + 1);
                for (int i = 0; i < 7; i++)
                {
                    int index = packet * 7 + i;
                    data.CanData[i + 1] = index < msg.Dlc ? msg.CanData[index] : (byte)0xFF;
                }
                sendFrame(data);
            }
        }

        private static CanMessageData TransportFrame(CanMessageData msg, uint id, uint pduFormat)
        {
            CanMessageData frame = new CanMessageData(msg);
            frame.CanId_32bit = ExtendedFlag | (id & 0x1C000000) | (pduFormat << 16) | 0xFF00 | (id & 0xFF);
            frame.Dlc = 8;
            frame.MessageName = null;
            return frame;
        }
    }
}
