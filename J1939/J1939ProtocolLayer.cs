using CANLib;

namespace J1939
{
    /// <summary>
    /// J1939 identifiers: priority (3 bits), data page (2), PDU format PF (8), PDU specific PS
    /// (8) and source address (8). A database defines a parameter group once, whoever sends it,
    /// so the priority and the source address are left out of the comparison; for PDU1 groups
    /// (PF below 240, PS is the destination address) the secondary form leaves that out too.
    /// Standard identifiers are not J1939 and stay as they are.
    /// </summary>
    public class J1939ProtocolLayer : ICanFrameProtocolLayer
    {
        private const uint ExtendedFlag = 0x80000000;
        private const uint WithoutPriorityAndSource = 0x83FFFF00;
        private const uint WithoutDestination = 0xFFFF00FF;

        public uint CanId_32_PrimaryDBCTranslation(uint canId_32bit)
        {
            if ((canId_32bit & ExtendedFlag) == 0)
                return canId_32bit;
            return canId_32bit & WithoutPriorityAndSource;
        }

        public uint CanId_32_SecondaryDBCTranslation(uint canId_32bit)
        {
            uint primary = CanId_32_PrimaryDBCTranslation(canId_32bit);
            if ((canId_32bit & ExtendedFlag) == 0 || ((canId_32bit >> 16) & 0xFF) >= 240)
                return primary;
            return primary & WithoutDestination;
        }
    }
}
