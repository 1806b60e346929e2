using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

/// <summary>
/// Radio button drawn flat: a circle with a dot when checked, the text beside it.
/// </summary>
public class ModernRadioButton : RadioButton
{
    private bool _hover;

    [Category("Modern Appearance")] public Color BorderColor { get; set; } = Color.FromArgb(160, 160, 160);
    [Category("Modern Appearance")] public Color CheckedColor { get; set; } = Color.FromArgb(0, 120, 215);
    [Category("Modern Appearance")] public Color CheckedHoverColor { get; set; } = Color.FromArgb(0, 105, 190);
    [Category("Modern Appearance")] public int CircleSize { get; set; } = 14;
    [Category("Modern Appearance")] public Color DisabledBorderColor { get; set; } = Color.FromArgb(200, 200, 200);
    [Category("Modern Appearance")] public Color DisabledCheckedColor { get; set; } = Color.FromArgb(190, 190, 190);
    [Category("Modern Appearance")] public Color DisabledRadioBackColor { get; set; } = Color.FromArgb(242, 242, 242);
    [Category("Modern Appearance")] public Color DisabledTextColor { get; set; } = Color.FromArgb(150, 150, 150);
    [Category("Modern Appearance")] public int DotSize { get; set; } = 6;
    [Category("Modern Appearance")] public Color HoverBorderColor { get; set; } = Color.FromArgb(120, 120, 120);
    [Category("Modern Appearance")] public Color HoverRadioBackColor { get; set; } = Color.FromArgb(248, 248, 248);
    [Category("Modern Appearance")] public Color RadioBackColor { get; set; } = Color.White;
    [Category("Modern Appearance")] public int TextLeftPadding { get; set; } = 5;
    [Category("Modern Appearance")] public bool UseParentBackColor { get; set; }

    public ModernRadioButton()
    {
        SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
    }

    protected override void OnMouseEnter(System.EventArgs e) { _hover = true; Invalidate(); base.OnMouseEnter(e); }
    protected override void OnMouseLeave(System.EventArgs e) { _hover = false; Invalidate(); base.OnMouseLeave(e); }

    protected override void OnPaint(PaintEventArgs e)
    {
        Graphics g = e.Graphics;
        g.Clear(UseParentBackColor && Parent != null ? Parent.BackColor : BackColor);
        g.SmoothingMode = SmoothingMode.AntiAlias;
        Rectangle circle = new Rectangle(0, (Height - CircleSize) / 2, CircleSize, CircleSize);
        Color back = !Enabled ? DisabledRadioBackColor : _hover ? HoverRadioBackColor : RadioBackColor;
        Color border = !Enabled ? DisabledBorderColor : Checked ? (_hover ? CheckedHoverColor : CheckedColor) : _hover ? HoverBorderColor : BorderColor;
        using (SolidBrush brush = new SolidBrush(back))
            g.FillEllipse(brush, circle);
        using (Pen pen = new Pen(border))
            g.DrawEllipse(pen, circle);
        if (Checked)
        {
            Rectangle dot = new Rectangle(circle.X + (CircleSize - DotSize) / 2, circle.Y + (CircleSize - DotSize) / 2, DotSize, DotSize);
            using (SolidBrush brush = new SolidBrush(Enabled ? border : DisabledCheckedColor))
                g.FillEllipse(brush, dot);
        }
        Rectangle text = new Rectangle(CircleSize + TextLeftPadding, 0, Width - CircleSize - TextLeftPadding, Height);
        TextRenderer.DrawText(g, Text, Font, text, Enabled ? ForeColor : DisabledTextColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
    }
}
