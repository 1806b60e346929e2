using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

/// <summary>
/// Flat push button with rounded corners and its own colours for the normal, hover, pressed
/// and disabled states.
/// </summary>
public class ModernButtonDefault : Button
{
    private bool _hover;
    private bool _pressed;

    [Category("Modern Appearance")] public Color BorderColor { get; set; } = Color.FromArgb(180, 180, 180);
    [Category("Modern Appearance")] public Color FillColor { get; set; } = Color.White;
    [Category("Modern Appearance")] public Color HoverBorderColor { get; set; } = Color.FromArgb(140, 140, 140);
    [Category("Modern Appearance")] public Color HoverFillColor { get; set; } = Color.FromArgb(245, 245, 245);
    [Category("Modern Appearance")] public Color PressedBorderColor { get; set; } = Color.FromArgb(120, 120, 120);
    [Category("Modern Appearance")] public Color PressedFillColor { get; set; } = Color.FromArgb(230, 230, 230);
    [Category("Modern Appearance")] public Color DisabledBorderColor { get; set; } = Color.FromArgb(205, 205, 205);
    [Category("Modern Appearance")] public Color DisabledFillColor { get; set; } = Color.FromArgb(240, 240, 240);
    [Category("Modern Appearance")] public Color DisabledTextColor { get; set; } = Color.FromArgb(150, 150, 150);
    [Category("Modern Appearance")] public int CornerRadius { get; set; } = 3;
    /// <summary>
    /// The dialog's main action: drawn filled with the accent colour.
    /// </summary>
    [Category("Modern Appearance")] public bool IsMainButton { get; set; }

    public ModernButtonDefault()
    {
        SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
    }

    protected override void OnMouseEnter(System.EventArgs e) { _hover = true; Invalidate(); base.OnMouseEnter(e); }
    protected override void OnMouseLeave(System.EventArgs e) { _hover = false; _pressed = false; Invalidate(); base.OnMouseLeave(e); }
    protected override void OnMouseDown(MouseEventArgs e) { _pressed = true; Invalidate(); base.OnMouseDown(e); }
    protected override void OnMouseUp(MouseEventArgs e) { _pressed = false; Invalidate(); base.OnMouseUp(e); }

    protected override void OnPaint(PaintEventArgs e)
    {
        Color fill = !Enabled ? DisabledFillColor : _pressed ? PressedFillColor : _hover ? HoverFillColor : FillColor;
        Color border = !Enabled ? DisabledBorderColor : _pressed ? PressedBorderColor : _hover ? HoverBorderColor : BorderColor;
        Color text = Enabled ? ForeColor : DisabledTextColor;
        if (IsMainButton && Enabled)
        {
            fill = _pressed ? Color.FromArgb(0, 90, 158) : _hover ? Color.FromArgb(0, 105, 190) : Color.FromArgb(0, 120, 215);
            border = fill;
            text = Color.White;
        }
        e.Graphics.Clear(Parent != null ? Parent.BackColor : BackColor);
        e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
        using (GraphicsPath path = ModernPaint.RoundedRectangle(new Rectangle(0, 0, Width - 1, Height - 1), CornerRadius))
        using (SolidBrush brush = new SolidBrush(fill))
        using (Pen pen = new Pen(border))
        {
            e.Graphics.FillPath(brush, path);
            e.Graphics.DrawPath(pen, path);
        }
        TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, text,
            TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
    }
}
