using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace ViewList
{
    /// <summary>
    /// Draws into an off-screen bitmap the size of the control, which Render copies to the
    /// screen in one step.
    /// </summary>
    public class MemoryGraphics : IDisposable
    {
        private readonly Control _owner;
        private Bitmap _bitmap;

        public MemoryGraphics(Control owner)
        {
            _owner = owner;
        }

        public Graphics g { get; private set; }

        /// <summary>
        /// Makes the bitmap fit the control; false while the control has no area.
        /// </summary>
        public bool CanDoubleBuffer()
        {
            Size size = _owner.ClientSize;
            if (size.Width <= 0 || size.Height <= 0)
                return false;
            if (_bitmap == null || _bitmap.Size != size)
            {
                Dispose();
                _bitmap = new Bitmap(size.Width, size.Height);
                g = Graphics.FromImage(_bitmap);
            }
            return true;
        }

        public void Render(Graphics target)
        {
            if (_bitmap != null)
                target.DrawImageUnscaled(_bitmap, 0, 0);
        }

        public void Dispose()
        {
            if (g != null)
                g.Dispose();
            if (_bitmap != null)
                _bitmap.Dispose();
            g = null;
            _bitmap = null;
        }
    }

    /// <summary>
    /// Base of the owner-drawn list views: a header whose sections are the columns, a buffer of
    /// lines, scroll bars, and either a scrolling view of every line or a fixed view of one line
    /// per key. While updating it repaints a few times a second when lines have arrived; the
    /// views draw in OnPaint with DrawLine.
    /// </summary>
    public class ViewListControl : UserControl
    {
        private const string TimeText = "Time";
        private const string DeltaTimeText = "\u0394t";

        protected ViewListBuffer _viewListBuffer = new ViewListBuffer();
        protected IComparable _key;
        protected MemoryGraphics memGraphics;
        protected RectangleF printRegion;
        protected Font font;
        protected int _fontSize = 9;
        protected int _lineSpacing = 0;
        /// <summary>
        /// Whole rows that fit below the header.
        /// </summary>
        protected int _iPrintLength;
        protected Pen _gridColor = new Pen(Color.FromArgb(210, 210, 210));
        protected RectangleF[] drawRectangle;
        protected VScrollBar vScrollBar1;
        protected HScrollBar hScrollBar1;
        protected SP.Windows.Header header;
        /// <summary>
        /// True while new lines are shown as they arrive.
        /// </summary>
        protected bool _bUpdate;

        private bool _fixedView;
        private bool _deltaTime;
        private bool _showGrids;
        private bool _showColor;
        private readonly Timer _refreshTimer = new Timer();
        private volatile bool _linesAdded;

        public ViewListControl()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.Opaque | ControlStyles.ResizeRedraw, true);
            font = new Font("Segoe UI", _fontSize);
            memGraphics = new MemoryGraphics(this);
            header = new SP.Windows.Header();
            header.Height = 20;
            vScrollBar1 = new VScrollBar();
            vScrollBar1.Dock = DockStyle.Right;
            vScrollBar1.Visible = false;
            vScrollBar1.ValueChanged += (s, e) => Invalidate();
            hScrollBar1 = new HScrollBar();
            hScrollBar1.Dock = DockStyle.Bottom;
            hScrollBar1.ValueChanged += (s, e) => Invalidate();
            header.AfterSectionTrack += (s, e) => Invalidate();
            Controls.Add(header);
            Controls.Add(vScrollBar1);
            Controls.Add(hScrollBar1);
            NumberFormat = 16;
            _refreshTimer.Interval = 100;
            _refreshTimer.Tick += RefreshTimer_Tick;
            _refreshTimer.Start();
        }

        private void RefreshTimer_Tick(object sender, EventArgs e)
        {
            if (_linesAdded && (_bUpdate || _fixedView))
            {
                _linesAdded = false;
                Invalidate();
            }
        }

        #region Properties

        /// <summary>
        /// Same flag as _bUpdate.
        /// </summary>
        public bool bUpdate
        {
            get { return _bUpdate; }
            set { _bUpdate = value; Invalidate(); }
        }

        /// <summary>
        /// Number base of ids and data: 16 or 10.
        /// </summary>
        public int NumberFormat { get; set; }

        public bool FixedView
        {
            get { return _fixedView; }
            set { _fixedView = value; Invalidate(); }
        }

        public bool DeltaTime
        {
            get { return _deltaTime; }
            set { _deltaTime = value; Invalidate(); }
        }

        public bool ShowGrids
        {
            get { return _showGrids; }
            set { _showGrids = value; Invalidate(); }
        }

        public bool ShowColor
        {
            get { return _showColor; }
            set { _showColor = value; Invalidate(); }
        }

        #endregion

        #region Menu handlers

        public void ShowGridsEh(object sender, EventArgs e)
        {
            ShowGrids = !ShowGrids;
        }

        public void FixedViewEh(object sender, EventArgs e)
        {
            FixedView = !FixedView;
            vScrollBar1.Value = 0;
        }

        /// <summary>
        /// Switches the time column between the time stamp ("Time") and the time since the line
        /// before with the same key ("Δt").
        /// </summary>
        public void DeltaTimeEh(object sender, EventArgs e)
        {
            DeltaTime = !DeltaTime;
            int index = FindColumnByText(DeltaTime ? TimeText : DeltaTimeText);
            if (index >= 0)
                header.Sections[index].Text = DeltaTime ? DeltaTimeText : TimeText;
            header.Invalidate();
        }

        public void ShowColorsEh(object sender, EventArgs e)
        {
            ShowColor = !ShowColor;
        }

        public void ClearDataEh(object sender, EventArgs e)
        {
            ClearDataValues();
        }

        /// <summary>
        /// Copies the lines of the current view as tab-separated text, headings first.
        /// </summary>
        public void CopyToClipBoardEh(object sender, EventArgs e)
        {
            StringBuilder text = new StringBuilder();
            for (int i = 1; i < header.Sections.Count; i++)
                text.Append(header.Sections[i].Text).Append(i + 1 < header.Sections.Count ? "\t" : "\r\n");
            lock (_viewListBuffer)
            {
                int count = FixedView ? _viewListBuffer.FixedViewListCount : _viewListBuffer.LineCount;
                for (int row = 0; row < count; row++)
                {
                    string[] line = GetPrintableData(row, NumberFormat);
                    if (line == null)
                        continue;
                    for (int i = 0; i < line.Length && i + 1 < header.Sections.Count; i++)
                        text.Append(line[i]).Append(i + 2 < header.Sections.Count && i + 1 < line.Length ? "\t" : "\r\n");
                }
            }
            if (text.Length > 0)
                Clipboard.SetText(text.ToString());
        }

        #endregion

        /// <summary>
        /// Adds a line to the buffer under its fixed-view key; count is the number of lines of
        /// that key so far.
        /// </summary>
        public void AddLine(IComparable key, object data, long count)
        {
            lock (_viewListBuffer)
                _viewListBuffer.AddLine(key, data, count);
            _linesAdded = true;
        }

        public void ClearDataValues()
        {
            lock (_viewListBuffer)
            {
                _viewListBuffer.ClearFixedViewList();
                _viewListBuffer.ClearBuffer();
            }
            vScrollBar1.Value = 0;
            Invalidate();
        }

        /// <summary>
        /// The texts of the line at a position, one per column after the first; null when there
        /// is no line.
        /// </summary>
        protected virtual string[] GetPrintableData(int dataAt, int numberBase)
        {
            return null;
        }

        /// <summary>
        /// How many rows fit below the header, from the font and line spacing.
        /// </summary>
        public void SetPrintLength()
        {
            int rowHeight = Math.Max(1, font.Height + _lineSpacing);
            int height = ClientSize.Height - header.Height - (hScrollBar1.Visible ? hScrollBar1.Height : 0);
            _iPrintLength = Math.Max(0, height / rowHeight);
        }

        /// <summary>
        /// Fits the scroll ranges to the rows (scrolling view: lines; fixed view: the rows of the
        /// last paint) and to the width of the columns.
        /// </summary>
        public void SetScrollBarSize()
        {
            SetPrintLength();
            int rows = FixedView ? _viewListBuffer.TotalRowCount : _viewListBuffer.LineCount;
            int maximum = Math.Max(0, rows - _iPrintLength);
            vScrollBar1.LargeChange = 1;
            vScrollBar1.Maximum = maximum;
            if (vScrollBar1.Value > maximum)
                vScrollBar1.Value = maximum;

            int width = 0;
            for (int i = 0; i < header.Sections.Count; i++)
                width += header.Sections[i].Width;
            header.Width = Math.Max(width, ClientSize.Width);
            int hiddenWidth = Math.Max(0, width - ClientSize.Width + (vScrollBar1.Visible ? vScrollBar1.Width : 0));
            hScrollBar1.LargeChange = Math.Max(1, ClientSize.Width / 2);
            hScrollBar1.Maximum = hiddenWidth + hScrollBar1.LargeChange - 1;
            hScrollBar1.Visible = hiddenWidth > 0;
            if (hScrollBar1.Value > hiddenWidth)
                hScrollBar1.Value = hiddenWidth;
        }

        /// <summary>
        /// Draws the texts of one row on back in the columns of the header, the first text in
        /// the second section (the first holds the expand mark), and moves printRegion to the
        /// next row.
        /// </summary>
        public void DrawLine(string[] line, Brush back)
        {
            float left = -hScrollBar1.Value;
            float rowHeight = font.Height + _lineSpacing;
            RectangleF row = new RectangleF(left, printRegion.Y, Math.Max(ClientSize.Width, header.Width) + hScrollBar1.Value, rowHeight);
            float x = left + (header.Sections.Count > 0 ? header.Sections[0].Width : 0);
            memGraphics.g.FillRectangle(back, x, row.Y, row.Right - x, rowHeight);
            for (int i = 0; line != null && i < line.Length && i + 1 < header.Sections.Count; i++)
            {
                float width = header.Sections[i + 1].Width;
                if (line[i] != null)
                    memGraphics.g.DrawString(line[i], font, Brushes.Black, new RectangleF(x + 2, row.Y + _lineSpacing / 2, Math.Max(0, width - 4), font.Height),
                        new StringFormat(StringFormatFlags.NoWrap) { Trimming = StringTrimming.EllipsisCharacter });
                x += width;
                if (ShowGrids)
                    memGraphics.g.DrawLine(_gridColor, x - 1, row.Y, x - 1, row.Bottom);
            }
            if (ShowGrids)
                memGraphics.g.DrawLine(_gridColor, left, row.Bottom - 1, row.Right, row.Bottom - 1);
            printRegion.Y += rowHeight;
            printRegion.X = left;
        }

        /// <summary>
        /// The absolute row under a point of the list (scroll position included).
        /// </summary>
        public int GetItemAtPoint(Point point)
        {
            int rowHeight = Math.Max(1, font.Height + _lineSpacing);
            if (point.Y < header.Bottom)
                return -1;
            return vScrollBar1.Value + (point.Y - header.Bottom) / rowHeight;
        }

        /// <summary>
        /// The index of the header section with that text, or -1.
        /// </summary>
        public int FindColumnByText(string text)
        {
            for (int i = 0; i < header.Sections.Count; i++)
                if (header.Sections[i].Text == text)
                    return i;
            return -1;
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            int value = vScrollBar1.Value - Math.Sign(e.Delta) * 3;
            vScrollBar1.Value = Math.Max(0, Math.Min(vScrollBar1.Maximum, value));
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            SetPrintLength();
            Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _refreshTimer.Dispose();
                memGraphics.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
