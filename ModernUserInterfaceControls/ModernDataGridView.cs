using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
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
        // Mono shows a scroll bar without placing it (it stays at the top-left corner over the
        // headings until the next layout), so a scroll bar that appears lays the grid out.
        HorizontalScrollBar.VisibleChanged += (sender, e) => PerformLayout();
        VerticalScrollBar.VisibleChanged += (sender, e) => PerformLayout();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        if ((ClearSelectionOnOutsideClick || ClearSelectionOnEmptyAreaClick) && HitTest(e.X, e.Y).Type == DataGridViewHitTestType.None)
            ClearSelection();
        ParseEdit();
        base.OnMouseDown(e);
    }

    protected override void OnLeave(EventArgs e)
    {
        ParseEdit();
        base.OnLeave(e);
    }

    private static readonly bool IsMono = Type.GetType("Mono.Runtime") != null;

    /// <summary>
    /// Raises CellParsing for the text of an open edit before the grid commits it, as Windows
    /// does: Mono's grid converts the text with the value type's own converter and never raises
    /// the event (Windows raises it itself). A value the handlers parse is handed on as its
    /// plain text.
    /// </summary>
    private void ParseEdit()
    {
        if (!IsMono || !IsCurrentCellInEditMode || !(EditingControl is TextBox editor))
            return;
        DataGridViewCellParsingEventArgs parsing = new DataGridViewCellParsingEventArgs(CurrentCell.RowIndex, CurrentCell.ColumnIndex, editor.Text, CurrentCell.ValueType, CurrentCell.InheritedStyle);
        OnCellParsing(parsing);
        if (parsing.ParsingApplied)
            editor.Text = Convert.ToString(parsing.Value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The current cell moving onto the new-row placeholder of a bound grid adds the list's new
    /// item first, with its default values, so the cell lands on a real row and the placeholder
    /// stays below it: Mono's grid takes the placeholder away while it is current and breaks
    /// when the current cell later moves onto or off it, or when the grid is bound again.
    /// </summary>
    protected override bool SetCurrentCellAddressCore(int columnIndex, int rowIndex, bool setAnchorCellAddress, bool validateCurrentCell, bool throughMouseClick)
    {
        if (rowIndex >= 0 && rowIndex == NewRowIndex && DataSource != null)
        {
            CurrencyManager list = (CurrencyManager)BindingContext[DataSource, DataMember];
            // While the new item is being added, the grid has no row for it yet.
            if (list.Count > rowIndex)
                return false;
            list.AddNew();
            OnDefaultValuesNeeded(new DataGridViewRowEventArgs(Rows[rowIndex]));
            list.EndCurrentEdit();
            UserAddedRow?.Invoke(this, new DataGridViewRowEventArgs(Rows[rowIndex]));
        }
        return base.SetCurrentCellAddressCore(columnIndex, rowIndex, setAnchorCellAddress, validateCurrentCell, throughMouseClick);
    }

    /// <summary>
    /// Raised for a row added through the new-row placeholder of a bound grid.
    /// </summary>
    public new event DataGridViewRowEventHandler UserAddedRow;

    private static readonly Keys[] CommitKeys = { Keys.Enter, Keys.Tab, Keys.Up, Keys.Down, Keys.Left, Keys.Right, Keys.PageUp, Keys.PageDown, Keys.Home, Keys.End };

    /// <summary>
    /// A key that ends the edit or moves the current cell parses the open edit first; a key that
    /// types (and starts the edit) leaves its text as it is.
    /// Enter on the row above the new-row placeholder ends the edit and stays, so that it does
    /// not move the current cell onto the placeholder and add a row. (The current cell of a
    /// bound grid never rests on the placeholder: see SetCurrentCellAddressCore.)
    /// </summary>
    protected override bool ProcessDataGridViewKey(KeyEventArgs e)
    {
        if (Array.IndexOf(CommitKeys, e.KeyCode) >= 0)
            ParseEdit();
        if (e.KeyCode == Keys.Enter && DataSource != null && CurrentCell != null && CurrentCell.RowIndex + 1 >= NewRowIndex)
        {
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
