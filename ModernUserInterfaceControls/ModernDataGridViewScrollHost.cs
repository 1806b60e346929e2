using System.Windows.Forms;

/// <summary>
/// Scrolling of a ModernDataGridView. The grid keeps its standard scroll bars, so attaching
/// only records the grid.
/// </summary>
public class ModernDataGridViewScrollHost
{
    private ModernDataGridViewScrollHost(DataGridView grid)
    {
        Grid = grid;
    }

    public DataGridView Grid { get; private set; }

    public static ModernDataGridViewScrollHost Attach(DataGridView grid)
    {
        return new ModernDataGridViewScrollHost(grid);
    }
}
