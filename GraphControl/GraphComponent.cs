using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CanCommon;
using Iocomp.Instrumentation.Plotting;

namespace GraphControl
{
    /// <summary>
    /// The plot objects of a set of signals on a shared plot. Each signal gets a Y axis and a
    /// trace named by its unique id, and a data cursor per view named "&lt;id&gt;.Single" and
    /// "&lt;id&gt;.Multi". All components of a plot share its one time axis. Single view stacks
    /// every axis side by side over the whole height; multi view gives each graph of the page its
    /// own band, with separator lines between them.
    /// </summary>
    public class GraphComponent
    {
        /// <summary>
        /// The axes of the placeholders shown while no signal is configured.
        /// </summary>
        public static HashSet<string> ExcludedNames = new HashSet<string> { "SingleGraphComponent", "MultiGraphComponent" };

        private class SignalComponent
        {
            public DBCSignal Signal;
            public PlotYAxis YAxis;
            public PlotChannelTrace Channel;
            public PlotDataCursorChannel SingleCursor;
            public PlotDataCursorChannel MultiCursor;
            public double? LastValue;
            public double? MinValue;
            public double? MaxValue;

            public PlotDataCursorChannel Cursor(PlotControl.ViewState viewState)
            {
                return viewState == PlotControl.ViewState.Single ? SingleCursor : MultiCursor;
            }
        }

        private readonly Plot _plot;
        private readonly string _name;
        private readonly PlotXAxis _xAxis;
        private readonly Dictionary<string, SignalComponent> _components = new Dictionary<string, SignalComponent>();
        /// <summary>
        /// Replaced, never changed, so frame threads can read it while signals are added.
        /// </summary>
        private List<string> _uniqueIdentifiers = new List<string>();
        private readonly List<PlotAnnotationLine> _separators = new List<PlotAnnotationLine>();
        private readonly Dictionary<PlotControl.ViewState, HashSet<string>> _visibleDatacursors = new Dictionary<PlotControl.ViewState, HashSet<string>>
        {
            { PlotControl.ViewState.Single, new HashSet<string>() },
            { PlotControl.ViewState.Multi, new HashSet<string>() }
        };
        private SortedList<string, string> _sortedVisibleInMultiView;

        public GraphComponent(Plot plot, string name)
        {
            _plot = plot;
            _name = name;
            _xAxis = plot.XAxes.FirstOrDefault();

            if (_xAxis == null)
            {
                _xAxis = new PlotXAxis { Name = "XAxis" };
                _xAxis.GridLines.Visible = true;
                _xAxis.GridLines.Major.Thickness = GraphComponentPropertySetter.GRIDLINE_THICKNESS;
                plot.XAxes.Add(_xAxis);
                ResetXAxis();
            }
        }

        public void AddSignalComponent(DBCSignal signal, PlotControl.ViewState viewState, MouseEventHandler yAxisClick, MouseEventHandler datacursorClick)
        {
            string id = signal.SignalUniqueIdentifier;
            SignalComponent component = new SignalComponent();
            component.YAxis = new PlotYAxis { Name = id, Visible = false };
            component.YAxis.GridLines.Major.Thickness = GraphComponentPropertySetter.GRIDLINE_THICKNESS;
            component.Channel = new PlotChannelTrace { Name = id, XAxis = _xAxis, YAxis = component.YAxis, Visible = false };
            component.Channel.Trace.Thickness = GraphComponentPropertySetter.TRACELINE_THICKNESS;
            component.Channel.Markers.Size = GraphComponentPropertySetter.DATAPOINT_MARKER_SIZE;
            component.SingleCursor = new PlotDataCursorChannel { Name = string.Format("{0}.{1}", id, PlotControl.ViewState.Single), Channel = component.Channel, Visible = false };
            component.MultiCursor = new PlotDataCursorChannel { Name = string.Format("{0}.{1}", id, PlotControl.ViewState.Multi), Channel = component.Channel, Visible = false };

            if (yAxisClick != null)
            {
                component.YAxis.Click += yAxisClick;
            }

            if (datacursorClick != null)
            {
                component.SingleCursor.Click += datacursorClick;
                component.MultiCursor.Click += datacursorClick;
            }

            _plot.YAxes.Add(component.YAxis);
            _plot.Channels.Add(component.Channel);
            _plot.DataCursors.Add(component.SingleCursor);
            _plot.DataCursors.Add(component.MultiCursor);

            lock (_components)
            {
                _components[id] = component;
                _uniqueIdentifiers = new List<string>(_uniqueIdentifiers) { id };
            }

            UpdateSignalComponentProperties(signal, viewState);
        }

        public void RemoveSignalComponent(string uniqueIdentifier)
        {
            SignalComponent component;

            lock (_components)
            {
                if (!_components.TryGetValue(uniqueIdentifier, out component))
                {
                    return;
                }

                _components.Remove(uniqueIdentifier);
                _uniqueIdentifiers = _uniqueIdentifiers.Where(id => id != uniqueIdentifier).ToList();
            }

            _plot.YAxes.Remove(component.YAxis);
            _plot.Channels.Remove(component.Channel);
            _plot.DataCursors.Remove(component.SingleCursor);
            _plot.DataCursors.Remove(component.MultiCursor);

            foreach (HashSet<string> visibleCursors in _visibleDatacursors.Values)
            {
                visibleCursors.Remove(component.SingleCursor.Name);
                visibleCursors.Remove(component.MultiCursor.Name);
            }
        }

        /// <summary>
        /// Colour, Y range, drag zoom and the plot style of the view.
        /// </summary>
        public void UpdateSignalComponentProperties(DBCSignal signal, PlotControl.ViewState viewState)
        {
            SignalComponent component;

            if (!_components.TryGetValue(signal.SignalUniqueIdentifier, out component))
            {
                return;
            }

            component.Signal = new DBCSignal(signal);
            component.YAxis.Color = signal.SignalColor;
            component.YAxis.ZoomEnabled = signal.YAxisDragZoomEnabled;
            component.Channel.Color = signal.SignalColor;
            GraphComponentPropertySetter.SetYAxisRange(component.YAxis, signal);
            GraphComponentPropertySetter.SetPlotStyle(component.Channel, viewState == PlotControl.ViewState.Single ? signal.SinglePlotStyle : signal.MultiPlotStyle);
        }

        public List<string> GetSignalComponentUniqueIdentifiers()
        {
            return _uniqueIdentifiers;
        }

        public List<PlotYAxis> GetSignalComponentYAxes()
        {
            return Components().Select(component => component.YAxis).ToList();
        }

        /// <summary>
        /// Single view: the axes stand side by side in the order of the list.
        /// </summary>
        public void SetSignalComponentDockOrders(List<DBCSignal> signalList)
        {
            for (int i = 0; i < signalList.Count; i++)
            {
                SignalComponent component;

                if (_components.TryGetValue(signalList[i].SignalUniqueIdentifier, out component))
                {
                    component.YAxis.DockOrder = i;
                }
            }
        }

        /// <summary>
        /// Grid lines come from the first visible axis in single view, where the axes overlap,
        /// and from every axis in multi view.
        /// </summary>
        public void SetYAxisGridlines(PlotControl.ViewState viewState)
        {
            PlotYAxis first = Components().Select(component => component.YAxis).Where(axis => axis.Visible).OrderBy(axis => axis.DockOrder).FirstOrDefault();

            foreach (SignalComponent component in Components())
            {
                component.YAxis.GridLines.Visible = viewState == PlotControl.ViewState.Multi || component.YAxis == first;
            }
        }

        /// <summary>
        /// Single view. Each signal of the list shows if it is visible in single view, its axis
        /// if that is enabled too; without a list (the placeholder) everything shows.
        /// </summary>
        public void SetVisibility(bool visible, List<DBCSignal> signalList)
        {
            foreach (PlotAnnotationLine separator in _separators)
            {
                separator.Visible = false;
            }

            foreach (SignalComponent component in Components())
            {
                DBCSignal signal = FindSignal(signalList, component);
                bool shown = visible && signal != null && (signalList == null || signal.VisibleInSingleGraphView);
                component.YAxis.LayoutStart = 0;
                component.YAxis.LayoutStop = 1;
                component.YAxis.Visible = shown && signal.YAxisEnabledSingleGraphView;
                component.Channel.Visible = shown;
                component.SingleCursor.Visible = shown && _visibleDatacursors[PlotControl.ViewState.Single].Contains(component.SingleCursor.Name);
                component.MultiCursor.Visible = false;

                if (signalList == null)
                {
                    component.YAxis.GridLines.Visible = true;
                }

                if (shown)
                {
                    GraphComponentPropertySetter.SetPlotStyle(component.Channel, signal.SinglePlotStyle);
                }
            }
        }

        /// <summary>
        /// Multi view. The signals visible in multi view, in legend order, fill a page of
        /// MULTI_VIEW_SCROLL_SIZE + 1 bands starting at firstIndex.
        /// </summary>
        public void SetVisibility(bool visible, List<DBCSignal> signalList, int firstIndex)
        {
            List<SignalComponent> shownComponents = new List<SignalComponent>();
            SortedList<string, string> sorted = new SortedList<string, string>();

            foreach (SignalComponent component in Components())
            {
                DBCSignal signal = FindSignal(signalList, component);
                component.YAxis.Visible = false;
                component.Channel.Visible = false;
                component.SingleCursor.Visible = false;
                component.MultiCursor.Visible = false;

                if (signal != null && (signalList == null || signal.VisibleInMultiGraphView))
                {
                    string key = signal.SignalShortName.Split(' ')[0] + signal.SignalUniqueIdentifier;

                    if (!sorted.ContainsKey(key))
                    {
                        sorted.Add(key, signal.SignalUniqueIdentifier);
                    }
                }
            }

            if (signalList != null)
            {
                _sortedVisibleInMultiView = sorted.Count > 0 ? sorted : null;
            }

            int pageSize = GraphComponentPropertySetter.MULTI_VIEW_SCROLL_SIZE + 1;
            int bands = visible ? System.Math.Max(1, System.Math.Min(pageSize, sorted.Count)) : 1;
            List<string> page = visible ? sorted.Values.Skip(firstIndex).Take(pageSize).ToList() : new List<string>();

            for (int i = 0; i < page.Count; i++)
            {
                SignalComponent component = _components[page[i]];
                DBCSignal signal = FindSignal(signalList, component);
                component.YAxis.LayoutStart = (double)i / bands;
                component.YAxis.LayoutStop = (double)(i + 1) / bands;
                component.YAxis.DockOrder = 0;
                component.YAxis.Visible = true;
                component.Channel.Visible = true;
                component.MultiCursor.Visible = _visibleDatacursors[PlotControl.ViewState.Multi].Contains(component.MultiCursor.Name);
                GraphComponentPropertySetter.SetPlotStyle(component.Channel, signal.MultiPlotStyle);
            }

            while (_separators.Count < bands - 1)
            {
                PlotAnnotationLine separator = new PlotAnnotationLine { Name = _name + ".Separator" + _separators.Count };
                separator.Pen.Thickness = GraphComponentPropertySetter.GRIDLINE_THICKNESS;
                _separators.Add(separator);
                _plot.Annotations.Add(separator);
            }

            for (int i = 0; i < _separators.Count; i++)
            {
                _separators[i].Position = (double)(i + 1) / bands;
                _separators[i].Visible = visible && i < bands - 1;
            }
        }

        public int CountVisibleInMultiview(List<DBCSignal> signalList)
        {
            return signalList.Count(signal => signal.VisibleInMultiGraphView && _components.ContainsKey(signal.SignalUniqueIdentifier));
        }

        /// <summary>
        /// The multi-view order: keys are the first word of the legend name plus the unique id,
        /// values the unique ids. Null until a multi view with visible signals was laid out.
        /// </summary>
        public SortedList<string, string> GetSortedVisibleInMultiView()
        {
            return _sortedVisibleInMultiView;
        }

        public PlotXAxis GetXAxis()
        {
            return _xAxis;
        }

        public void ResetXAxis()
        {
            _xAxis.Min = 0;
            _xAxis.Span = GraphComponentPropertySetter.DEFAULT_X_AXIS_SPAN;
        }

        /// <summary>
        /// Fewer decimals on the time axis the wider its span.
        /// </summary>
        public void UpdateDecimalAmountOnAxis()
        {
            double span = _xAxis.Span;
            _xAxis.ScaleDisplay.TextFormatting.Precision = span > 100 ? 0 : span > 10 ? 1 : span > 1 ? 2 : 3;
        }

        /// <summary>
        /// Takes every signal off the plot.
        /// </summary>
        public void Clear()
        {
            foreach (string id in _uniqueIdentifiers)
            {
                RemoveSignalComponent(id);
            }

            _sortedVisibleInMultiView = null;
        }

        /// <summary>
        /// Drops the plotted points and the values, minimum and maximum.
        /// </summary>
        public void ClearData()
        {
            lock (_components)
            {
                foreach (SignalComponent component in _components.Values)
                {
                    component.Channel.Clear();
                    component.LastValue = component.MinValue = component.MaxValue = null;
                }
            }
        }

        public void PauseTracking()
        {
            _xAxis.TrackingEnabled = false;
        }

        /// <summary>
        /// Moves the time axis to the newest point, if it lies beyond the axis.
        /// </summary>
        public void ResumeTracking()
        {
            _xAxis.TrackingEnabled = true;
            double newest = Components().Where(component => component.Channel.Count > 0)
                .Select(component => component.Channel[component.Channel.Count - 1].X)
                .DefaultIfEmpty(double.MinValue).Max();

            if (newest > _xAxis.Max)
            {
                _xAxis.Min = newest - _xAxis.Span;
            }
        }

        public bool GetTracking()
        {
            return _xAxis.TrackingEnabled;
        }

        /// <summary>
        /// One sample of a signal. While tracking, the time axis scrolls to keep it in view.
        /// </summary>
        public void AddSignalValue(string uniqueIdentifier, double time, double value)
        {
            lock (_components)
            {
                SignalComponent component;

                if (!_components.TryGetValue(uniqueIdentifier, out component))
                {
                    return;
                }

                component.Channel.AddXY(time, value);
                component.LastValue = value;
                component.MinValue = component.MinValue.HasValue && component.MinValue < value ? component.MinValue : value;
                component.MaxValue = component.MaxValue.HasValue && component.MaxValue > value ? component.MaxValue : value;
            }

            if (_xAxis.TrackingEnabled && time > _xAxis.Max)
            {
                _xAxis.Min = time - _xAxis.Span;
            }
        }

        public double? GetLastValue(string uniqueIdentifier)
        {
            return Find(uniqueIdentifier)?.LastValue;
        }

        public double? GetMinValue(string uniqueIdentifier)
        {
            return Find(uniqueIdentifier)?.MinValue;
        }

        public double? GetMaxValue(string uniqueIdentifier)
        {
            return Find(uniqueIdentifier)?.MaxValue;
        }

        public bool DatacursorVisible(DBCSignal signal, PlotControl.ViewState viewState)
        {
            return _visibleDatacursors[viewState].Contains(string.Format("{0}.{1}", signal.SignalUniqueIdentifier, viewState));
        }

        /// <summary>
        /// Toggles the cursor of the row's signal in the view; it shows only on a visible trace.
        /// </summary>
        public PlotDataCursorChannel ShowHideDatacursor(DataGridViewRow row, PlotControl.ViewState viewState)
        {
            PlotDataCursorChannel cursor = _components[row.Tag.ToString()].Cursor(viewState);
            SetDatacursorVisible(cursor, viewState, !_visibleDatacursors[viewState].Contains(cursor.Name));
            return cursor;
        }

        /// <summary>
        /// Hides every cursor of the view if one shows, else shows them all.
        /// </summary>
        public void ShowHideAllDatacursors(PlotControl.ViewState viewState)
        {
            bool show = _visibleDatacursors[viewState].Count == 0;

            foreach (SignalComponent component in Components())
            {
                SetDatacursorVisible(component.Cursor(viewState), viewState, show);
            }
        }

        /// <summary>
        /// Puts the cursors of the view back to the middle of the time axis.
        /// </summary>
        public void ResetAllDatacursors(PlotControl.ViewState viewState)
        {
            foreach (SignalComponent component in Components())
            {
                PlotDataCursorChannel cursor = component.Cursor(viewState);
                cursor.Pointer1.Position = 0.5;
                cursor.Pointer2.Position = 0.6;
            }
        }

        public void AddDataCursorToVisibleList(PlotDataCursorChannel cursor, PlotControl.ViewState viewState)
        {
            _visibleDatacursors[viewState].Add(cursor.Name);
        }

        private void SetDatacursorVisible(PlotDataCursorChannel cursor, PlotControl.ViewState viewState, bool visible)
        {
            visible = visible && cursor.Channel.Visible;

            if (visible)
            {
                _visibleDatacursors[viewState].Add(cursor.Name);
            }
            else
            {
                _visibleDatacursors[viewState].Remove(cursor.Name);
            }

            cursor.Visible = visible;
        }

        private List<SignalComponent> Components()
        {
            lock (_components)
            {
                return _uniqueIdentifiers.Select(id => _components[id]).ToList();
            }
        }

        private SignalComponent Find(string uniqueIdentifier)
        {
            SignalComponent component;

            lock (_components)
            {
                return _components.TryGetValue(uniqueIdentifier, out component) ? component : null;
            }
        }

        /// <summary>
        /// The list's signal of the component, or without a list the component's own.
        /// </summary>
        private static DBCSignal FindSignal(List<DBCSignal> signalList, SignalComponent component)
        {
            if (signalList == null)
            {
                return component.Signal;
            }

            return signalList.FirstOrDefault(signal => signal.SignalUniqueIdentifier == component.YAxis.Name);
        }
    }
}
