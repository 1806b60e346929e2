// Stand-in for the commercial plotting component (Iocomp): the plot control. It draws its axes,
// traces, separator lines and data cursors in OnPaint (so DrawToBitmap captures them), repaints
// at UpdateFrameRate while points arrive, turns a drag in the data area into a zoom or a pan per
// ToolBarAdapter.DataViewMouseMode, moves data cursor pointers, and writes its points as CSV.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Iocomp.Classes;

namespace Iocomp.Instrumentation.Plotting
{
    public class Plot : UserControl
    {
        private const int AxisWidth = 58;
        private const int XAxisHeight = 34;
        private const int TopMargin = 10;
        private const int RightMargin = 14;
        private const int PointerGrip = 4;
        private readonly System.Windows.Forms.Timer _refreshTimer = new System.Windows.Forms.Timer();
        private volatile bool _changed;
        private double _updateFrameRate = 20;
        private Point? _dragStart;
        private Point _dragNow;
        private PlotDataViewMouseMode _dragMode;
        private Dictionary<PlotAxis, double> _dragStartMins;
        private PlotDataCursorPointer _draggedPointer;

        public Plot()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
            Border = new PlotBorder();
            ToolBarAdapter = new PlotToolBarAdapter();
            XAxes = new PlotObjectCollection<PlotXAxis>(this);
            YAxes = new PlotObjectCollection<PlotYAxis>(this);
            Channels = new PlotObjectCollection<PlotChannelTrace>(this);
            DataCursors = new PlotObjectCollection<PlotDataCursorChannel>(this);
            Annotations = new PlotObjectCollection<PlotAnnotationLine>(this);
            _refreshTimer.Interval = 50;
            _refreshTimer.Tick += (s, e) =>
            {
                if (_changed)
                {
                    _changed = false;
                    Invalidate();
                }
            };
            _refreshTimer.Start();
        }

        public event Iocomp.Classes.PropertyChangedEventHandler PropertyChanged;

        public PlotBorder Border { get; private set; }
        public PlotToolBarAdapter ToolBarAdapter { get; private set; }
        public Color DefaultGridLineColor { get; set; } = Color.Black;
        public PlotObjectCollection<PlotXAxis> XAxes { get; private set; }
        public PlotObjectCollection<PlotYAxis> YAxes { get; private set; }
        public PlotObjectCollection<PlotChannelTrace> Channels { get; private set; }
        public PlotObjectCollection<PlotDataCursorChannel> DataCursors { get; private set; }
        public PlotObjectCollection<PlotAnnotationLine> Annotations { get; private set; }

        /// <summary>
        /// Repaints per second while the plot changes.
        /// </summary>
        public double UpdateFrameRate
        {
            get { return _updateFrameRate; }
            set
            {
                _updateFrameRate = value;
                _refreshTimer.Interval = Math.Max(1, (int)(1000 / value));
            }
        }

        public void LoadingBegin()
        {
            SuspendLayout();
        }

        public void LoadingEnd()
        {
            ResumeLayout(false);
        }

        /// <summary>
        /// Takes the keyboard focus off the axes.
        /// </summary>
        public void ClearSubFocus()
        {
            foreach (PlotAxis axis in AllAxes())
                axis.Focused = false;
        }

        /// <summary>
        /// Writes the points of every trace as CSV: a header row, then one row per point with the
        /// trace name, X and Y, in the invariant culture.
        /// </summary>
        public void SaveDataToFile(string fileName)
        {
            using (StreamWriter writer = new StreamWriter(fileName))
            {
                writer.WriteLine("Name,X,Y");
                foreach (PlotChannelTrace channel in Channels)
                    for (int i = 0; i < channel.Count; i++)
                        writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0},{1:R},{2:R}", channel.Name, channel[i].X, channel[i].Y));
            }
        }

        internal void OnPropertyChanged(object sender, string name)
        {
            Iocomp.Classes.PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(sender, new Iocomp.Classes.PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Repaints on the next tick of the frame-rate timer; safe from any thread.
        /// </summary>
        internal void Repaint()
        {
            _changed = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _refreshTimer.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// A width below zero is one worked out from a hidden container (Mono gives a split panel
        /// of a hidden tab the width 0): the plot keeps its width, and its anchors size it.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (width < 0 && (specified & BoundsSpecified.Width) != 0)
            {
                width = Width;
                specified &= ~BoundsSpecified.Width;
            }
            base.SetBoundsCore(x, y, width, height, specified);
        }

        private IEnumerable<PlotAxis> AllAxes()
        {
            return XAxes.Cast<PlotAxis>().Concat(YAxes);
        }

        #region Layout

        private List<List<PlotYAxis>> AxisGroups()
        {
            return YAxes.Where(axis => axis.Visible)
                .GroupBy(axis => new { axis.LayoutStart, axis.LayoutStop })
                .Select(group => group.OrderBy(axis => axis.DockOrder).ToList())
                .ToList();
        }

        private Rectangle DataRectangle()
        {
            int slots = AxisGroups().Select(group => group.Count).DefaultIfEmpty(0).Max();
            int left = Math.Max(RightMargin, slots * AxisWidth);
            return new Rectangle(left, TopMargin, Math.Max(1, Width - left - RightMargin), Math.Max(1, Height - TopMargin - XAxisHeight));
        }

        private static Rectangle Band(Rectangle data, PlotYAxis axis)
        {
            int top = data.Top + (int)(axis.LayoutStart * data.Height);
            int bottom = data.Top + (int)(axis.LayoutStop * data.Height);
            return new Rectangle(data.Left, top, data.Width, Math.Max(1, bottom - top));
        }

        private Rectangle AxisSlot(Rectangle data, PlotYAxis axis)
        {
            foreach (List<PlotYAxis> group in AxisGroups())
            {
                int index = group.IndexOf(axis);
                if (index >= 0)
                {
                    Rectangle band = Band(data, axis);
                    return new Rectangle(data.Left - (index + 1) * AxisWidth, band.Top, AxisWidth, band.Height);
                }
            }
            return Rectangle.Empty;
        }

        private static float ToPixelX(Rectangle data, PlotAxis axis, double x)
        {
            return Clamp(data.Left + (x - axis.Min) / axis.Span * data.Width);
        }

        private static float ToPixelY(Rectangle band, PlotAxis axis, double y)
        {
            return Clamp(band.Bottom - (y - axis.Min) / axis.Span * band.Height);
        }

        private static float Clamp(double pixel)
        {
            return (float)Math.Max(-100000, Math.Min(100000, pixel));
        }

        /// <summary>
        /// Round tick values from 1, 2 or 5 times a power of ten, at least minSpacing pixels apart.
        /// </summary>
        private static List<double> Ticks(PlotAxis axis, int pixels, int minSpacing)
        {
            List<double> ticks = new List<double>();
            if (axis.Span <= 0 || pixels <= 0 || double.IsNaN(axis.Span) || double.IsInfinity(axis.Span))
                return ticks;
            double raw = axis.Span / Math.Max(1, pixels / minSpacing);
            double magnitude = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double step = new[] { 1, 2, 5, 10 }.Select(f => f * magnitude).First(s => s >= raw);
            for (double tick = Math.Ceiling(axis.Min / step) * step; tick <= axis.Max + step * 1e-9; tick += step)
                ticks.Add(Math.Abs(tick) < step * 1e-9 ? 0 : tick);
            return ticks;
        }

        #endregion

        #region Painting

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            Rectangle data = DataRectangle();
            PlotXAxis xAxis = XAxes.FirstOrDefault();
            using (Pen gridPen = new Pen(Color.FromArgb(45, DefaultGridLineColor)))
            {
                if (xAxis != null && xAxis.GridLines.Visible)
                {
                    gridPen.Width = xAxis.GridLines.Major.Thickness;
                    foreach (double tick in Ticks(xAxis, data.Width, 80))
                        g.DrawLine(gridPen, ToPixelX(data, xAxis, tick), data.Top, ToPixelX(data, xAxis, tick), data.Bottom);
                }
                foreach (PlotYAxis axis in YAxes.Where(a => a.Visible && a.GridLines.Visible))
                {
                    Rectangle band = Band(data, axis);
                    gridPen.Width = axis.GridLines.Major.Thickness;
                    foreach (double tick in Ticks(axis, band.Height, 30))
                        g.DrawLine(gridPen, data.Left, ToPixelY(band, axis, tick), data.Right, ToPixelY(band, axis, tick));
                }
            }
            g.DrawRectangle(Pens.DarkGray, data);
            foreach (PlotChannelTrace channel in Channels.Where(c => c.Visible && c.XAxis != null && c.YAxis != null).OrderBy(c => c.Layer))
                DrawTrace(g, data, channel);
            foreach (PlotYAxis axis in YAxes.Where(a => a.Visible))
                DrawYAxis(g, data, axis);
            if (xAxis != null && xAxis.Visible)
                DrawXAxis(g, data, xAxis);
            foreach (PlotAnnotationLine line in Annotations.Where(a => a.Visible))
            {
                using (Pen pen = new Pen(line.Pen.Color, line.Pen.Thickness))
                {
                    float y = data.Top + (float)(line.Position * data.Height);
                    g.DrawLine(pen, 0, y, Width, y);
                }
            }
            foreach (PlotDataCursorChannel cursor in DataCursors.Where(c => c.Visible && c.Channel != null && c.Channel.Visible))
                DrawDataCursor(g, data, cursor);
            if (_dragStart.HasValue && _dragMode == PlotDataViewMouseMode.Zoom)
            {
                using (Pen pen = new Pen(Color.DimGray) { DashStyle = DashStyle.Dash })
                    g.DrawRectangle(pen, DragRectangle());
            }
        }

        private void DrawTrace(Graphics g, Rectangle data, PlotChannelTrace channel)
        {
            PlotDataPoint[] points = channel.GetPoints(channel.XAxis.Min, channel.XAxis.Max);
            if (points.Length == 0)
                return;
            Rectangle band = Band(data, channel.YAxis);
            PointF[] pixels = points.Select(p => new PointF(ToPixelX(data, channel.XAxis, p.X), ToPixelY(band, channel.YAxis, p.Y))).ToArray();
            GraphicsState state = g.Save();
            g.SetClip(Rectangle.Intersect(band, data));
            using (Pen pen = new Pen(channel.Color, channel.Trace.Thickness))
            using (Brush brush = new SolidBrush(channel.Color))
            {
                if (channel.Trace.Visible && pixels.Length > 1)
                    g.DrawLines(pen, Thin(pixels));
                if (channel.Markers.Visible || pixels.Length == 1)
                {
                    float size = Math.Max(2, channel.Markers.Size);
                    foreach (PointF pixel in pixels)
                        g.FillRectangle(brush, pixel.X - size / 2, pixel.Y - size / 2, size, size);
                }
            }
            g.Restore(state);
        }

        /// <summary>
        /// Keeps the first, lowest, highest and last point of each pixel column, so a long trace
        /// draws fast and looks the same.
        /// </summary>
        private static PointF[] Thin(PointF[] pixels)
        {
            List<PointF> kept = new List<PointF>();
            int start = 0;
            while (start < pixels.Length)
            {
                int end = start;
                while (end + 1 < pixels.Length && (int)pixels[end + 1].X == (int)pixels[start].X)
                    end++;
                int lowest = start;
                int highest = start;
                for (int i = start + 1; i <= end; i++)
                {
                    if (pixels[i].Y < pixels[lowest].Y)
                        lowest = i;
                    if (pixels[i].Y > pixels[highest].Y)
                        highest = i;
                }
                kept.Add(pixels[start]);
                kept.Add(pixels[lowest]);
                kept.Add(pixels[highest]);
                kept.Add(pixels[end]);
                start = end + 1;
            }
            return kept.ToArray();
        }

        private void DrawYAxis(Graphics g, Rectangle data, PlotYAxis axis)
        {
            Rectangle slot = AxisSlot(data, axis);
            using (Pen pen = new Pen(axis.Color))
            using (Brush brush = new SolidBrush(axis.Color))
            using (StringFormat format = new StringFormat { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center })
            {
                g.DrawLine(pen, slot.Right - 1, slot.Top, slot.Right - 1, slot.Bottom);
                foreach (double tick in Ticks(axis, slot.Height, 30))
                {
                    float y = ToPixelY(slot, axis, tick);
                    g.DrawLine(pen, slot.Right - 5, y, slot.Right - 1, y);
                    g.DrawString(tick.ToString("F" + axis.ScaleDisplay.TextFormatting.Precision, CultureInfo.CurrentCulture), Font, brush, new RectangleF(slot.Left, y - 8, slot.Width - 6, 16), format);
                }
            }
        }

        private void DrawXAxis(Graphics g, Rectangle data, PlotXAxis axis)
        {
            using (Pen pen = new Pen(axis.Color))
            using (Brush brush = new SolidBrush(axis.Color))
            using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center })
            {
                g.DrawLine(pen, data.Left, data.Bottom, data.Right, data.Bottom);
                foreach (double tick in Ticks(axis, data.Width, 80))
                {
                    float x = ToPixelX(data, axis, tick);
                    g.DrawLine(pen, x, data.Bottom, x, data.Bottom + 4);
                    g.DrawString(tick.ToString("F" + axis.ScaleDisplay.TextFormatting.Precision, CultureInfo.CurrentCulture), Font, brush, x, data.Bottom + 6, format);
                }
            }
        }

        private void DrawDataCursor(Graphics g, Rectangle data, PlotDataCursorChannel cursor)
        {
            PlotChannelTrace channel = cursor.Channel;
            if (channel.XAxis == null || channel.YAxis == null)
                return;
            Rectangle band = Band(data, channel.YAxis);
            List<PlotDataCursorPointer> pointers = new List<PlotDataCursorPointer> { cursor.Pointer1 };
            if (cursor.UsesTwoPointers)
                pointers.Add(cursor.Pointer2);
            using (Pen pen = new Pen(channel.Color) { DashStyle = DashStyle.Dot })
            using (Brush brush = new SolidBrush(channel.Color))
            {
                foreach (PlotDataCursorPointer pointer in pointers)
                {
                    float x = data.Left + (float)(pointer.Position * data.Width);
                    g.DrawLine(pen, x, band.Top, x, band.Bottom);
                }
                string text = CursorText(cursor);
                float textX = data.Left + (float)(cursor.Pointer1.Position * data.Width) + 3;
                SizeF size = g.MeasureString(text, Font);
                g.FillRectangle(Brushes.White, textX, band.Top + 2, size.Width, size.Height);
                g.DrawString(text, Font, brush, textX, band.Top + 2);
            }
        }

        /// <summary>
        /// The readout of a cursor: the point nearest each pointer, and between two pointers their
        /// distance in X, its inverse, or the span of the values.
        /// </summary>
        private static string CursorText(PlotDataCursorChannel cursor)
        {
            PlotChannelTrace channel = cursor.Channel;
            PlotXAxis axis = channel.XAxis;
            double x1 = axis.Min + cursor.Pointer1.Position * axis.Span;
            double x2 = axis.Min + cursor.Pointer2.Position * axis.Span;
            int index1 = channel.CalculateXValueNearestIndex(x1);
            int index2 = channel.CalculateXValueNearestIndex(x2);
            if (index1 < 0)
                return "- -";
            PlotDataPoint point1 = channel[index1];
            PlotDataPoint point2 = channel[index2];
            CultureInfo culture = CultureInfo.CurrentCulture;
            switch (cursor.Style)
            {
                case PlotDataCursorMultipleStyle.ValueX:
                    return string.Format(culture, "X: {0:G6}", point1.X);
                case PlotDataCursorMultipleStyle.ValueY:
                    return string.Format(culture, "Y: {0:G6}", point1.Y);
                case PlotDataCursorMultipleStyle.Period:
                    return string.Format(culture, "dX: {0:G6}", Math.Abs(point2.X - point1.X));
                case PlotDataCursorMultipleStyle.Frequency:
                    return string.Format(culture, "1/dX: {0:G6}", 1 / Math.Abs(point2.X - point1.X));
                case PlotDataCursorMultipleStyle.PeakPeak:
                case PlotDataCursorMultipleStyle.InverseDeltaY:
                    List<double> values = new List<double>();
                    for (int i = Math.Min(index1, index2); i <= Math.Max(index1, index2); i++)
                        values.Add(channel[i].Y);
                    double peakPeak = values.Max() - values.Min();
                    return cursor.Style == PlotDataCursorMultipleStyle.PeakPeak
                        ? string.Format(culture, "Pk-Pk: {0:G6}", peakPeak)
                        : string.Format(culture, "1/dY: {0:G6}", 1 / peakPeak);
                default:
                    return string.Format(culture, "X: {0:G6}  Y: {1:G6}", point1.X, point1.Y);
            }
        }

        #endregion

        #region Mouse

        private Rectangle DragRectangle()
        {
            Point start = _dragStart.Value;
            return Rectangle.FromLTRB(Math.Min(start.X, _dragNow.X), Math.Min(start.Y, _dragNow.Y), Math.Max(start.X, _dragNow.X), Math.Max(start.Y, _dragNow.Y));
        }

        /// <summary>
        /// The axes a drag at this point moves: the X axes and the zoomable Y axes of the band.
        /// </summary>
        private List<PlotAxis> DraggedAxes(Rectangle data, Point point)
        {
            List<PlotAxis> axes = new List<PlotAxis>(XAxes);
            axes.AddRange(YAxes.Where(axis => axis.ZoomEnabled && Band(data, axis).Contains(point)
                && Channels.Any(c => c.YAxis == axis && c.Visible)));
            return axes;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Rectangle data = DataRectangle();
            ClearSubFocus();
            foreach (PlotDataCursorChannel cursor in DataCursors.Where(c => c.Visible && c.Channel != null && c.Channel.Visible && c.Channel.YAxis != null))
            {
                foreach (PlotDataCursorPointer pointer in cursor.UsesTwoPointers ? new[] { cursor.Pointer1, cursor.Pointer2 } : new[] { cursor.Pointer1 })
                {
                    float x = data.Left + (float)(pointer.Position * data.Width);
                    if (Math.Abs(e.X - x) <= PointerGrip && Band(data, cursor.Channel.YAxis).Contains(data.Left, e.Y))
                    {
                        if (e.Button == MouseButtons.Left)
                            _draggedPointer = pointer;
                        cursor.RaiseClick(e);
                        return;
                    }
                }
            }
            foreach (PlotYAxis axis in YAxes.Where(a => a.Visible))
            {
                if (AxisSlot(data, axis).Contains(e.Location))
                {
                    axis.Focused = true;
                    axis.RaiseClick(e);
                    return;
                }
            }
            if (e.Y > data.Bottom)
            {
                foreach (PlotXAxis axis in XAxes)
                    axis.Focused = true;
            }
            else if (e.Button == MouseButtons.Left && data.Contains(e.Location))
            {
                _dragStart = _dragNow = e.Location;
                _dragMode = ToolBarAdapter.DataViewMouseMode;
                _dragStartMins = DraggedAxes(data, e.Location).ToDictionary(axis => axis, axis => axis.Min);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Rectangle data = DataRectangle();
            if (_draggedPointer != null)
            {
                _draggedPointer.Position = (double)(e.X - data.Left) / data.Width;
                Invalidate();
            }
            else if (_dragStart.HasValue)
            {
                _dragNow = e.Location;
                if (_dragMode == PlotDataViewMouseMode.Pan)
                {
                    foreach (KeyValuePair<PlotAxis, double> start in _dragStartMins)
                    {
                        if (start.Key is PlotXAxis)
                        {
                            start.Key.Min = start.Value - (e.X - _dragStart.Value.X) * start.Key.Span / data.Width;
                            ((PlotXAxis)start.Key).TrackingEnabled = false;
                        }
                        else
                        {
                            start.Key.Min = start.Value + (e.Y - _dragStart.Value.Y) * start.Key.Span / Band(data, (PlotYAxis)start.Key).Height;
                        }
                    }
                }
                Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (_dragStart.HasValue && _dragMode == PlotDataViewMouseMode.Zoom)
            {
                Rectangle data = DataRectangle();
                Rectangle zoom = Rectangle.Intersect(DragRectangle(), data);
                foreach (PlotAxis axis in _dragStartMins.Keys)
                {
                    if (axis is PlotXAxis && zoom.Width > PointerGrip)
                    {
                        double min = axis.Min + (double)(zoom.Left - data.Left) / data.Width * axis.Span;
                        axis.Span = (double)zoom.Width / data.Width * axis.Span;
                        axis.Min = min;
                        ((PlotXAxis)axis).TrackingEnabled = false;
                    }
                    else if (axis is PlotYAxis && zoom.Height > PointerGrip)
                    {
                        Rectangle band = Band(data, (PlotYAxis)axis);
                        double min = axis.Min + (double)(band.Bottom - zoom.Bottom) / band.Height * axis.Span;
                        axis.Span = (double)zoom.Height / band.Height * axis.Span;
                        axis.Min = min;
                    }
                }
            }
            _dragStart = null;
            _draggedPointer = null;
            Invalidate();
        }

        #endregion
    }
}
