using System.Reflection;
using System.Windows.Forms;

/// <summary>
/// Turns on the protected double buffering of a grid from outside, against flicker while its
/// cells update often.
/// </summary>
public static class DataGridViewExtensions
{
    public static void DoubleBuffered(this DataGridView grid, bool enabled)
    {
        typeof(Control).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(grid, enabled, null);
    }
}
