using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

/// <summary>
/// How many sections a TabGrid shows and how they are placed; the values are the ones the
/// configuration keeps.
/// </summary>
public enum TabGridMode
{
    /// <summary>One section over the whole grid.</summary>
    One = 1,
    /// <summary>Left and right, split at SplitX.</summary>
    Two = 2,
    /// <summary>Left, and top right over bottom right split at SplitY.</summary>
    Three = 3,
    /// <summary>Four quarters, split at SplitX and SplitY.</summary>
    Four = 4
}

/// <summary>
/// Up to four TabControl sections side by side. Pages move between them; the gaps between the
/// sections can be dragged to change the split fractions. A page dropped near the grid's right
/// or bottom edge opens the next section.
/// </summary>
public class TabGrid : Control
{
    private const int Gap = 5;
    /// <summary>
    /// How close to the edge a drop opens a new section.
    /// </summary>
    private const int SplitZone = 40;

    private readonly TabControl[] _sections = new TabControl[4];
    private TabGridMode _mode = TabGridMode.One;
    private double _splitX = 0.5;
    private double _splitY = 0.5;
    private int _updateDepth;
    private bool _draggingX;
    private bool _draggingY;

    public TabGrid()
    {
        for (int i = 0; i < _sections.Length; i++)
        {
            _sections[i] = new TabControl();
            Controls.Add(_sections[i]);
        }
        LayoutSections();
    }

    /// <summary>
    /// The four sections in section order, the hidden ones included.
    /// </summary>
    public IEnumerable<TabControl> Sections
    {
        get { return _sections; }
    }

    public TabGridMode Mode
    {
        get { return _mode; }
        set
        {
            // Bottom right is section 2 of three sections and section 3 of four.
            if (_mode == TabGridMode.Three && value == TabGridMode.Four)
                MovePages(2, 3);
            _mode = value;
            // Pages of sections the mode no longer shows move to its last section.
            int count = SectionCount(value);
            for (int i = count; i < _sections.Length; i++)
                MovePages(i, count - 1);
            LayoutSections();
        }
    }

    private void MovePages(int from, int to)
    {
        foreach (TabPage page in _sections[from].TabPages.Cast<TabPage>().ToList())
        {
            RemovePage(_sections[from], page);
            _sections[to].TabPages.Add(page);
        }
    }

    public double SplitX
    {
        get { return _splitX; }
        set { _splitX = Math.Max(0.1, Math.Min(0.9, value)); LayoutSections(); }
    }

    public double SplitY
    {
        get { return _splitY; }
        set { _splitY = Math.Max(0.1, Math.Min(0.9, value)); LayoutSections(); }
    }

    public static int SectionCount(TabGridMode mode)
    {
        return (int)mode;
    }

    /// <summary>
    /// Holds the layout until the outermost EndUpdate.
    /// </summary>
    public void BeginUpdate()
    {
        if (_updateDepth++ == 0)
            SuspendLayout();
    }

    public void EndUpdate()
    {
        if (_updateDepth > 0 && --_updateDepth == 0)
        {
            ResumeLayout(true);
            LayoutSections();
        }
    }

    /// <summary>
    /// The section holding page, or -1.
    /// </summary>
    public int SectionIndexOf(TabPage page)
    {
        for (int i = 0; i < _sections.Length; i++)
            if (_sections[i].TabPages.Contains(page))
                return i;
        return -1;
    }

    public IEnumerable<TabPage> DockedPages
    {
        get { return _sections.SelectMany(s => s.TabPages.Cast<TabPage>()).ToList(); }
    }

    public void RemoveTab(TabPage page)
    {
        int index = SectionIndexOf(page);
        if (index >= 0)
            RemovePage(_sections[index], page);
    }

    /// <summary>
    /// Under Mono a section keeps its selected index when the selected page goes, and the page
    /// that takes the index stays hidden until the index changes; it is shown here.
    /// </summary>
    private static void RemovePage(TabControl section, TabPage page)
    {
        section.TabPages.Remove(page);
        if (section.SelectedTab != null)
            ((Control)section.SelectedTab).Visible = true;
    }

    /// <summary>
    /// Adds page to a section (the last shown one when section is beyond the mode).
    /// </summary>
    public void InsertTab(TabPage page, int section, bool select)
    {
        RemoveTab(page);
        TabControl target = _sections[Math.Max(0, Math.Min(section, SectionCount(_mode) - 1))];
        target.TabPages.Add(page);
        if (select)
            target.SelectedTab = page;
    }

    /// <summary>
    /// Client bounds of each section of a mode.
    /// </summary>
    public IList<Rectangle> SectionBounds(TabGridMode mode)
    {
        Rectangle area = ClientRectangle;
        int x = area.Left + (int)(area.Width * _splitX);
        int y = area.Top + (int)(area.Height * _splitY);
        Rectangle left = Rectangle.FromLTRB(area.Left, area.Top, x - Gap / 2, area.Bottom);
        Rectangle right = Rectangle.FromLTRB(x + Gap - Gap / 2, area.Top, area.Right, area.Bottom);
        switch (mode)
        {
            case TabGridMode.Two:
                return new[] { left, right };
            case TabGridMode.Three:
                return new[] { left, Rectangle.FromLTRB(right.Left, area.Top, right.Right, y - Gap / 2),
                    Rectangle.FromLTRB(right.Left, y + Gap - Gap / 2, right.Right, area.Bottom) };
            case TabGridMode.Four:
                return new[] { Rectangle.FromLTRB(left.Left, area.Top, left.Right, y - Gap / 2),
                    Rectangle.FromLTRB(right.Left, area.Top, right.Right, y - Gap / 2),
                    Rectangle.FromLTRB(left.Left, y + Gap - Gap / 2, left.Right, area.Bottom),
                    Rectangle.FromLTRB(right.Left, y + Gap - Gap / 2, right.Right, area.Bottom) };
            default:
                return new[] { area };
        }
    }

    /// <summary>
    /// The shown section under a screen point, or -1.
    /// </summary>
    public int DockSectionAt(Point screenPoint)
    {
        if (!IsHandleCreated || !Visible)
            return -1;
        Point client = PointToClient(screenPoint);
        IList<Rectangle> bounds = SectionBounds(_mode);
        for (int i = 0; i < bounds.Count; i++)
            if (bounds[i].Contains(client))
                return i;
        return -1;
    }

    /// <summary>
    /// Where page would go if dropped at a client point: near the right edge (one section) or
    /// the bottom edge (two or three sections) the next mode's new section, otherwise the section
    /// under the point; null outside the grid.
    /// </summary>
    public TabGridDrop GetDrop(TabPage page, Point clientPoint)
    {
        Rectangle area = ClientRectangle;
        if (!area.Contains(clientPoint))
            return null;
        bool nearRight = clientPoint.X >= area.Right - SplitZone;
        bool nearBottom = clientPoint.Y >= area.Bottom - SplitZone;
        if ((_mode == TabGridMode.One && nearRight) || ((_mode == TabGridMode.Two || _mode == TabGridMode.Three) && nearBottom))
        {
            TabGridMode next = _mode + 1;
            IList<Rectangle> nextBounds = SectionBounds(next);
            int section = _mode == TabGridMode.Two ? 2 : _mode == TabGridMode.Three ? (clientPoint.X < nextBounds[0].Right ? 2 : 3) : 1;
            return new TabGridDrop(next, section, nextBounds[section]);
        }
        IList<Rectangle> bounds = SectionBounds(_mode);
        for (int i = 0; i < bounds.Count; i++)
            if (bounds[i].Contains(clientPoint))
                return new TabGridDrop(_mode, i, bounds[i]);
        return null;
    }

    /// <summary>
    /// Puts page where GetDrop says, changing the mode if the drop opens a section.
    /// </summary>
    public void Drop(TabPage page, Point clientPoint)
    {
        TabGridDrop drop = GetDrop(page, clientPoint);
        if (drop == null)
            return;
        if (drop.Mode != _mode)
            Mode = drop.Mode;
        InsertTab(page, drop.Section, true);
    }

    private void LayoutSections()
    {
        if (_updateDepth > 0)
            return;
        IList<Rectangle> bounds = SectionBounds(_mode);
        for (int i = 0; i < _sections.Length; i++)
        {
            _sections[i].Visible = i < bounds.Count;
            if (i < bounds.Count)
                _sections[i].Bounds = bounds[i];
        }
    }

    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);
        LayoutSections();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        int x = (int)(ClientSize.Width * _splitX);
        int y = (int)(ClientSize.Height * _splitY);
        _draggingX = _mode != TabGridMode.One && Math.Abs(e.X - x) <= Gap;
        _draggingY = !_draggingX && _mode != TabGridMode.One && _mode != TabGridMode.Two && Math.Abs(e.Y - y) <= Gap;
        Capture = _draggingX || _draggingY;
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        if (_draggingX && ClientSize.Width > 0)
            SplitX = (double)e.X / ClientSize.Width;
        else if (_draggingY && ClientSize.Height > 0)
            SplitY = (double)e.Y / ClientSize.Height;
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        _draggingX = _draggingY = false;
        Capture = false;
    }
}
