using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The thin line under a view's tool strip.
/// </summary>
public class ModernToolbarDivider : Control
{
    public ModernToolbarDivider()
    {
        SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        e.Graphics.Clear(BackColor);
        using (Pen pen = new Pen(Color.FromArgb(225, 225, 225)))
            e.Graphics.DrawLine(pen, 0, Height / 2, Width, Height / 2);
    }
}
