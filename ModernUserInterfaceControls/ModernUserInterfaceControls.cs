namespace ModernUserInterfaceControls
{
    /// <summary>
    /// The Modern controls stand in the global namespace; the files that import this namespace
    /// find them there.
    /// </summary>
    internal static class ModernControlsNamespace
    {
    }
}
