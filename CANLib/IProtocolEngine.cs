namespace CANLib
{
    /// <summary>
    /// A transport protocol that carries messages longer than one frame: it splits an outgoing
    /// message into frames and follows the frames the bus delivers.
    /// </summary>
    public interface IProtocolEngine
    {
        void ProcessNewCanFrame(CanMessageData msg);

        /// <summary>
        /// Sends a message through sendFrame, in transport frames where it does not fit one frame.
        /// </summary>
        void Send(CanMessageData msg, NewCanMsgDelegate sendFrame);
    }
}
