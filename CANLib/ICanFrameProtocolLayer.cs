namespace CANLib
{
    /// <summary>
    /// Translates a frame's 32-bit identifier (bit 31 = extended) into the form a database of
    /// the protocol defines it in, so frames of any sender find their database message.
    /// </summary>
    public interface ICanFrameProtocolLayer
    {
        uint CanId_32_PrimaryDBCTranslation(uint canId_32bit);
        uint CanId_32_SecondaryDBCTranslation(uint canId_32bit);
    }

    /// <summary>
    /// A protocol without id translation: identifiers stay as they are.
    /// </summary>
    public class UnknownCanFrameProtocolLayer : ICanFrameProtocolLayer
    {
        public uint CanId_32_PrimaryDBCTranslation(uint canId_32bit)
        {
            return canId_32bit;
        }

        public uint CanId_32_SecondaryDBCTranslation(uint canId_32bit)
        {
            return canId_32bit;
        }
    }
}
