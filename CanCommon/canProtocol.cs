namespace CanCommon
{
    /// <summary>
    /// The bus protocol a database describes; it chooses the identifier translation.
    /// </summary>
    public enum canProtocol
    {
        Unknown,
        J1939
    }
}
