namespace CanCommon
{
    /// <summary>
    /// How a signal value is shown: physical (scaled, with unit) or raw in hex or decimal.
    /// </summary>
    public enum ValueFormats
    {
        Physical,
        Hex,
        Decimal
    }
}
