using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Data grid with a flat look: no row headers, light grid lines and a soft selection colour.
/// A click on the empty area below the rows clears the selection unless
/// ClearSelectionOnOutsideClick is false, or ClearSelectionOnEmptyAreaClick is true.
/// </summary>
public class ModernDataGridView : DataGridView
{
    [Category("Modern Behavior")]
    [DefaultValue(true)]
    public bool ClearSelectionOnOutsideClick { get; set; } = true;

    [Category("Modern Behavior")]
    [DefaultValue(false)]
    public bool ClearSelectionOnEmptyAreaClick { get; set; }

    public ModernDataGridView()
    {
        RowHeadersVisible = false;
        BackgroundColor = SystemColors.Window;
        GridColor = Color.FromArgb(225, 225, 225);
        DefaultCellStyle.SelectionBackColor = Color.FromArgb(204, 228, 247);
        DefaultCellStyle.SelectionForeColor = Color.FromArgb(30, 30, 30);
        EnableHeadersVisualStyles = false;
        ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(245, 245, 245);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        if ((ClearSelectionOnOutsideClick || ClearSelectionOnEmptyAreaClick) && HitTest(e.X, e.Y).Type == DataGridViewHitTestType.None)
            ClearSelection();
        base.OnMouseDown(e);
    }

    /// <summary>
    /// Enter on the row above the new-row placeholder ends the edit and stays, and on the
    /// placeholder itself cancels it: Mono's grid, bound to a list, breaks when Enter moves
    /// the current cell onto the placeholder or commits an edit on it.
    /// </summary>
    protected override bool ProcessDataGridViewKey(KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter && DataSource != null && CurrentCell != null && CurrentCell.RowIndex + 1 >= NewRowIndex)
        {
            if (CurrentCell.RowIndex == NewRowIndex)
                CancelEdit();
            else
                EndEdit();
            return true;
        }
        return base.ProcessDataGridViewKey(e);
    }

    /// <summary>
    /// Editing starts on a key or F2 in place of on entering a cell: Mono's grid, bound to a
    /// list, commits its new-row placeholder each time editing starts on it, and entering it
    /// with EditOnEnter breaks the grid.
    /// </summary>
    public new DataGridViewEditMode EditMode
    {
        get { return base.EditMode; }
        set { base.EditMode = value == DataGridViewEditMode.EditOnEnter ? DataGridViewEditMode.EditOnKeystrokeOrF2 : value; }
    }
}
