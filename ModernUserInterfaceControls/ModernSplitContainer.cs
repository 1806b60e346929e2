using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;

/// <summary>
/// Split container of the modern controls; its splitter does not take the focus.
/// </summary>
public class ModernSplitContainer : SplitContainer
{
    private static readonly MethodInfo PaintBackgroundMethod = typeof(Control).GetMethod("OnPaintBackground", BindingFlags.Instance | BindingFlags.NonPublic);
    private static readonly MethodInfo PaintMethod = typeof(Control).GetMethod("OnPaint", BindingFlags.Instance | BindingFlags.NonPublic);

    public ModernSplitContainer()
    {
        TabStop = false;
    }

    /// <summary>
    /// Draws the container with its visible child controls, each painted in its place. Mono's
    /// Control.DrawToBitmap draws a control alone, without its children.
    /// </summary>
    public new void DrawToBitmap(Bitmap bitmap, Rectangle targetBounds)
    {
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            graphics.SetClip(targetBounds);
            PaintTree(this, graphics, targetBounds.Location);
        }
    }

    private static void PaintTree(Control control, Graphics graphics, Point location)
    {
        GraphicsState state = graphics.Save();
        graphics.TranslateTransform(location.X, location.Y);
        graphics.IntersectClip(new Rectangle(0, 0, control.Width, control.Height));
        PaintEventArgs e = new PaintEventArgs(graphics, new Rectangle(0, 0, control.Width, control.Height));
        PaintBackgroundMethod.Invoke(control, new object[] { e });
        PaintMethod.Invoke(control, new object[] { e });
        graphics.Restore(state);
        for (int i = control.Controls.Count - 1; i >= 0; i--)
        {
            Control child = control.Controls[i];
            if (child.Visible)
                PaintTree(child, graphics, new Point(location.X + child.Left, location.Y + child.Top));
        }
    }
}
