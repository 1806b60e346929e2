// Stand-in for the commercial plotting component (Iocomp): the objects of a plot, with the
// members the graph view calls. Axes keep their ranges, traces their points and data cursors
// their pointers; the Plot control draws them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Iocomp.Classes;

namespace Iocomp.Types
{
    public enum BorderStyleControl
    {
        None,
        Flat
    }
}

namespace Iocomp.Classes
{
    using Iocomp.Instrumentation.Plotting;

    public delegate void PropertyChangedEventHandler(object sender, PropertyChangedEventArgs e);

    public class PropertyChangedEventArgs : EventArgs
    {
        public PropertyChangedEventArgs(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>
    /// The linear range of an axis; it is the sender when the axis span changes.
    /// </summary>
    public class ScaleRangeLinear
    {
        internal ScaleRangeLinear(PlotAxis axis)
        {
            Axis = axis;
        }

        public PlotAxis Axis { get; private set; }
    }
}

namespace Iocomp.Instrumentation.Plotting
{
    public enum PlotDataViewMouseMode
    {
        Zoom,
        Pan
    }

    /// <summary>
    /// What a data cursor shows. Period, Peak-Peak, Frequency and Inverse-delta-Y use both pointers.
    /// </summary>
    public enum PlotDataCursorMultipleStyle
    {
        ValueXY,
        ValueX,
        ValueY,
        Period,
        PeakPeak,
        Frequency,
        InverseDeltaY
    }

    /// <summary>
    /// A list of plot objects; adding or removing one repaints the plot.
    /// </summary>
    public class PlotObjectCollection<T> : IEnumerable<T> where T : PlotObject
    {
        private readonly Plot _plot;
        private readonly List<T> _items = new List<T>();

        internal PlotObjectCollection(Plot plot)
        {
            _plot = plot;
        }

        public int Count
        {
            get { lock (_items) return _items.Count; }
        }

        public T this[int index]
        {
            get { lock (_items) return _items[index]; }
        }

        /// <summary>
        /// The object of that name, or null.
        /// </summary>
        public T this[string name]
        {
            get { lock (_items) return _items.Find(item => item.Name == name); }
        }

        public void Add(T item)
        {
            item.Plot = _plot;
            lock (_items) _items.Add(item);
            _plot.Repaint();
        }

        public void Remove(T item)
        {
            lock (_items) _items.Remove(item);
            _plot.Repaint();
        }

        /// <summary>
        /// Enumerates a copy, so a frame thread may add points while the plot is drawn.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            lock (_items) return new List<T>(_items).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public abstract class PlotObject
    {
        private bool _visible = true;

        public string Name { get; set; }

        public Plot Plot { get; internal set; }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; Repaint(); }
        }

        internal void Repaint()
        {
            if (Plot != null)
                Plot.Repaint();
        }
    }

    public class PlotBorder
    {
        public int Margin { get; set; }
        public Iocomp.Types.BorderStyleControl Style { get; set; }
    }

    public class PlotToolBarAdapter
    {
        /// <summary>
        /// What a drag with the left button does in the data area.
        /// </summary>
        public PlotDataViewMouseMode DataViewMouseMode { get; set; }
    }

    public class PlotGridLine
    {
        public int Thickness { get; set; } = 1;
    }

    public class PlotGridLines
    {
        public bool Visible { get; set; }
        public PlotGridLine Major { get; } = new PlotGridLine();
    }

    public class PlotTextFormatting
    {
        /// <summary>
        /// Decimals of the tick labels.
        /// </summary>
        public int Precision { get; set; } = 1;
    }

    public class PlotScaleDisplay
    {
        public PlotTextFormatting TextFormatting { get; } = new PlotTextFormatting();
    }

    /// <summary>
    /// An axis: a range from Min to Max = Min + Span.
    /// </summary>
    public abstract class PlotAxis : PlotObject
    {
        private double _min;
        private double _span = 10;

        protected PlotAxis()
        {
            Range = new ScaleRangeLinear(this);
        }

        public ScaleRangeLinear Range { get; private set; }

        public double Min
        {
            get { return _min; }
            set { _min = value; Repaint(); }
        }

        /// <summary>
        /// A change is told through the plot's PropertyChanged with the range as sender.
        /// </summary>
        public double Span
        {
            get { return _span; }
            set
            {
                if (_span == value)
                    return;
                _span = value;
                if (Plot != null)
                    Plot.OnPropertyChanged(Range, "Span");
                Repaint();
            }
        }

        public double Max
        {
            get { return _min + _span; }
        }

        public Color Color { get; set; } = Color.Black;

        public PlotGridLines GridLines { get; } = new PlotGridLines();

        public PlotScaleDisplay ScaleDisplay { get; } = new PlotScaleDisplay();

        /// <summary>
        /// The user may zoom and pan this axis with the mouse.
        /// </summary>
        public bool ZoomEnabled { get; set; } = true;

        /// <summary>
        /// Set by a click on the axis, cleared by Plot.ClearSubFocus.
        /// </summary>
        public bool Focused { get; internal set; }

        public event MouseEventHandler Click;

        internal void RaiseClick(MouseEventArgs e)
        {
            MouseEventHandler handler = Click;
            if (handler != null)
                handler(this, e);
        }
    }

    /// <summary>
    /// The time axis at the bottom. While tracking, the one who adds data keeps the newest point
    /// in view; the user's zoom or pan turns tracking off.
    /// </summary>
    public class PlotXAxis : PlotAxis
    {
        public bool TrackingEnabled { get; set; } = true;
    }

    /// <summary>
    /// A value axis. It takes the band LayoutStart..LayoutStop (fractions of the data area's
    /// height, 0 at the top); axes of one band stand side by side in DockOrder.
    /// </summary>
    public class PlotYAxis : PlotAxis
    {
        public double LayoutStart { get; set; }
        public double LayoutStop { get; set; } = 1;
        public int DockOrder { get; set; }
    }

    public struct PlotDataPoint
    {
        public PlotDataPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X;
        public double Y;
    }

    public class PlotTraceLine
    {
        public bool Visible { get; set; } = true;
        public int Thickness { get; set; } = 1;
    }

    public class PlotMarkers
    {
        public bool Visible { get; set; }
        public int Size { get; set; } = 2;
    }

    /// <summary>
    /// A trace of points in the order of their X values, drawn against its two axes.
    /// </summary>
    public class PlotChannelTrace : PlotObject
    {
        private readonly List<PlotDataPoint> _points = new List<PlotDataPoint>();

        public PlotXAxis XAxis { get; set; }
        public PlotYAxis YAxis { get; set; }
        public Color Color { get; set; } = Color.Blue;
        public int Layer { get; set; } = 100;
        public PlotTraceLine Trace { get; } = new PlotTraceLine();
        public PlotMarkers Markers { get; } = new PlotMarkers();

        public int Count
        {
            get { lock (_points) return _points.Count; }
        }

        public PlotDataPoint this[int index]
        {
            get { lock (_points) return _points[index]; }
        }

        public void AddXY(double x, double y)
        {
            lock (_points) _points.Add(new PlotDataPoint(x, y));
            Repaint();
        }

        public void Clear()
        {
            lock (_points) _points.Clear();
            Repaint();
        }

        /// <summary>
        /// Index of the point whose X is nearest to x; the first or last point outside the data,
        /// -1 without points.
        /// </summary>
        public int CalculateXValueNearestIndex(double x)
        {
            lock (_points)
            {
                int low = 0;
                int high = _points.Count - 1;
                if (high < 0)
                    return -1;
                while (low < high)
                {
                    int middle = (low + high) / 2;
                    if (_points[middle].X < x)
                        low = middle + 1;
                    else
                        high = middle;
                }
                if (low > 0 && x - _points[low - 1].X <= _points[low].X - x)
                    return low - 1;
                return low;
            }
        }

        /// <summary>
        /// The points with X in from..to and one on each side, to draw them.
        /// </summary>
        internal PlotDataPoint[] GetPoints(double from, double to)
        {
            lock (_points)
            {
                if (_points.Count == 0)
                    return new PlotDataPoint[0];
                int first = Math.Max(0, CalculateXValueNearestIndex(from) - 1);
                int last = Math.Min(_points.Count - 1, CalculateXValueNearestIndex(to) + 1);
                return _points.GetRange(first, last - first + 1).ToArray();
            }
        }
    }

    public class PlotDataCursorPointer
    {
        private double _position = 0.5;
        internal PlotDataCursorChannel Cursor;

        /// <summary>
        /// Place on the X axis as a fraction of its span, 0 at Min.
        /// </summary>
        public double Position
        {
            get { return _position; }
            set { _position = Math.Max(0, Math.Min(1, value)); Cursor.Repaint(); }
        }
    }

    /// <summary>
    /// A data cursor on one trace: one or two vertical pointers with a readout.
    /// </summary>
    public class PlotDataCursorChannel : PlotObject
    {
        public PlotDataCursorChannel()
        {
            Pointer1 = new PlotDataCursorPointer { Cursor = this };
            Pointer2 = new PlotDataCursorPointer { Cursor = this };
            Pointer2.Position = 0.6;
        }

        public PlotChannelTrace Channel { get; set; }
        public PlotDataCursorMultipleStyle Style { get; set; }
        public PlotDataCursorPointer Pointer1 { get; private set; }
        public PlotDataCursorPointer Pointer2 { get; private set; }

        internal bool UsesTwoPointers
        {
            get { return (int)Style >= (int)PlotDataCursorMultipleStyle.Period; }
        }

        public event MouseEventHandler Click;

        internal void RaiseClick(MouseEventArgs e)
        {
            MouseEventHandler handler = Click;
            if (handler != null)
                handler(this, e);
        }
    }

    public class PlotPen
    {
        public int Thickness { get; set; } = 1;
        public Color Color { get; set; } = Color.Gray;
    }

    /// <summary>
    /// A horizontal line across the plot at Position (fraction of the data area's height, 0 at
    /// the top).
    /// </summary>
    public class PlotAnnotationLine : PlotObject
    {
        public double Position { get; set; }
        public PlotPen Pen { get; } = new PlotPen();
    }
}
