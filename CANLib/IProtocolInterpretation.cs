namespace CANLib
{
    /// <summary>
    /// Explains a frame in the terms of a higher-layer protocol; "" when the protocol has
    /// nothing to say about it.
    /// </summary>
    public interface IProtocolInterpretation
    {
        string GetInterpretation(CanMessageData msg);
    }
}
