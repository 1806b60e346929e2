using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Label for a file path. Text keeps the full path; a path that does not fit is painted with an
/// ellipsis in its middle and shown whole in a tooltip.
/// </summary>
public class ModernPathLabel : Label
{
    private readonly ToolTip _toolTip = new ToolTip();

    protected override void OnTextChanged(System.EventArgs e)
    {
        _toolTip.SetToolTip(this, Text);
        base.OnTextChanged(e);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        using (SolidBrush brush = new SolidBrush(BackColor))
            e.Graphics.FillRectangle(brush, ClientRectangle);
        TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor,
            TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.PathEllipsis);
    }
}
