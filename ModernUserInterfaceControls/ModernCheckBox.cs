using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

/// <summary>
/// Check box drawn flat: a rounded box with a check mark, the text beside it, and an optional
/// tooltip.
/// </summary>
public class ModernCheckBox : CheckBox
{
    private bool _hover;
    private readonly ToolTip _toolTip = new ToolTip();
    private string _tooltipText;

    [Category("Modern Appearance")] public Color BorderColor { get; set; } = Color.FromArgb(160, 160, 160);
    [Category("Modern Appearance")] public Color BoxBackColor { get; set; } = Color.White;
    [Category("Modern Appearance")] public int BoxCornerRadius { get; set; } = 3;
    [Category("Modern Appearance")] public int BoxSize { get; set; } = 13;
    [Category("Modern Appearance")] public Color CheckedBackColor { get; set; } = Color.FromArgb(0, 120, 215);
    [Category("Modern Appearance")] public Color CheckedHoverBackColor { get; set; } = Color.FromArgb(0, 105, 190);
    [Category("Modern Appearance")] public Color CheckMarkColor { get; set; } = Color.White;
    [Category("Modern Appearance")] public Color DisabledBorderColor { get; set; } = Color.FromArgb(200, 200, 200);
    [Category("Modern Appearance")] public Color DisabledBoxBackColor { get; set; } = Color.FromArgb(242, 242, 242);
    [Category("Modern Appearance")] public Color DisabledCheckedBackColor { get; set; } = Color.FromArgb(190, 190, 190);
    [Category("Modern Appearance")] public Color DisabledCheckMarkColor { get; set; } = Color.White;
    [Category("Modern Appearance")] public Color DisabledTextColor { get; set; } = Color.FromArgb(150, 150, 150);
    [Category("Modern Appearance")] public Color HoverBorderColor { get; set; } = Color.FromArgb(120, 120, 120);
    [Category("Modern Appearance")] public Color HoverBoxBackColor { get; set; } = Color.FromArgb(248, 248, 248);
    [Category("Modern Appearance")] public int TextLeftPadding { get; set; } = 5;
    [Category("Modern Appearance")] public bool UseParentBackColor { get; set; }

    [Category("Modern Appearance")]
    public string TooltipText
    {
        get { return _tooltipText; }
        set { _tooltipText = value; _toolTip.SetToolTip(this, value); }
    }

    public ModernCheckBox()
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
        Rectangle box = new Rectangle(0, (Height - BoxSize) / 2, BoxSize, BoxSize);
        Color fill = !Enabled ? (Checked ? DisabledCheckedBackColor : DisabledBoxBackColor)
            : Checked ? (_hover ? CheckedHoverBackColor : CheckedBackColor) : (_hover ? HoverBoxBackColor : BoxBackColor);
        Color border = !Enabled ? DisabledBorderColor : Checked ? fill : _hover ? HoverBorderColor : BorderColor;
        using (GraphicsPath path = ModernPaint.RoundedRectangle(box, BoxCornerRadius))
        using (SolidBrush brush = new SolidBrush(fill))
        using (Pen pen = new Pen(border))
        {
            g.FillPath(brush, path);
            g.DrawPath(pen, path);
        }
        if (Checked)
        {
            using (Pen mark = new Pen(Enabled ? CheckMarkColor : DisabledCheckMarkColor, 2))
                g.DrawLines(mark, new[] {
                    new Point(box.X + BoxSize / 4, box.Y + BoxSize / 2),
                    new Point(box.X + BoxSize / 2 - 1, box.Bottom - BoxSize / 4 - 1),
                    new Point(box.Right - BoxSize / 4, box.Y + BoxSize / 4) });
        }
        Rectangle text = new Rectangle(BoxSize + TextLeftPadding, 0, Width - BoxSize - TextLeftPadding, Height);
        TextRenderer.DrawText(g, Text, Font, text, Enabled ? ForeColor : DisabledTextColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
    }
}
