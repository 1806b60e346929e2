using System.Windows.Forms;

/// <summary>
/// Split container of the modern controls; its splitter does not take the focus.
/// </summary>
public class ModernSplitContainer : SplitContainer
{
    public ModernSplitContainer()
    {
        TabStop = false;
    }
}
