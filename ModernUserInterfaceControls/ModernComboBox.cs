using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Combo box whose list items are drawn in its own colours (the designers set an owner-drawn
/// mode), with the selected item highlighted.
/// </summary>
public class ModernComboBox : ComboBox
{
    [Category("Modern Appearance")] public Color ArrowColor { get; set; } = Color.FromArgb(70, 70, 70);
    [Category("Modern Appearance")] public Color BorderColor { get; set; } = Color.FromArgb(180, 180, 180);
    [Category("Modern Appearance")] public int BorderRadius { get; set; } = 3;
    [Category("Modern Appearance")] public Color DisabledArrowColor { get; set; } = Color.FromArgb(150, 150, 150);
    [Category("Modern Appearance")] public Color DisabledBackColor { get; set; } = Color.FromArgb(240, 240, 240);
    [Category("Modern Appearance")] public Color DisabledBorderColor { get; set; } = Color.FromArgb(205, 205, 205);
    [Category("Modern Appearance")] public Color DisabledForeColor { get; set; } = Color.FromArgb(150, 150, 150);
    [Category("Modern Appearance")] public Color HoverBackColor { get; set; } = Color.FromArgb(250, 250, 250);
    [Category("Modern Appearance")] public Color SelectionBackColor { get; set; } = Color.FromArgb(230, 240, 255);
    [Category("Modern Appearance")] public Color SelectionForeColor { get; set; } = Color.FromArgb(30, 30, 30);

    protected override void OnDrawItem(DrawItemEventArgs e)
    {
        if (e.Index < 0)
            return;
        bool selected = (e.State & DrawItemState.Selected) != 0;
        Color back = !Enabled ? DisabledBackColor : selected ? SelectionBackColor : BackColor;
        Color fore = !Enabled ? DisabledForeColor : selected ? SelectionForeColor : ForeColor;
        using (SolidBrush brush = new SolidBrush(back))
            e.Graphics.FillRectangle(brush, e.Bounds);
        TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), Font, e.Bounds, fore,
            TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
        base.OnDrawItem(e);
    }
}
