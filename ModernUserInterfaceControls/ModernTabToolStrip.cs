using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Tool strip of a tab view: flat, on the window colour, without the rounded system border.
/// </summary>
public class ModernTabToolStrip : ToolStrip
{
    public ModernTabToolStrip()
    {
        RenderMode = ToolStripRenderMode.System;
        Renderer = new FlatRenderer();
    }

    private class FlatRenderer : ToolStripSystemRenderer
    {
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
        }
    }
}
