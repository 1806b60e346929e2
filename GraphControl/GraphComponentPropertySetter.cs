using CanCommon;
using ConfXMLFileDef;
using Iocomp.Instrumentation.Plotting;

namespace GraphControl
{
    /// <summary>
    /// Sizes shared by the graph components and the plot control, and the setting of a signal's
    /// look and range on its plot objects.
    /// </summary>
    public static class GraphComponentPropertySetter
    {
        /// <summary>
        /// Zero-based number of graphs on one multi-view page: 4 shows five.
        /// </summary>
        public static int MULTI_VIEW_SCROLL_SIZE = 4;
        public const int GRIDLINE_THICKNESS = 1;
        public const int TRACELINE_THICKNESS = 1;
        public const int DATAPOINT_MARKER_SIZE = 3;
        /// <summary>
        /// Seconds shown on the time axis after a reset.
        /// </summary>
        public const double DEFAULT_X_AXIS_SPAN = 10;

        /// <summary>
        /// Line, points, or both.
        /// </summary>
        public static void SetPlotStyle(PlotChannelTrace channel, SignalPlotStyle style)
        {
            channel.Trace.Visible = style != SignalPlotStyle.Points;
            channel.Markers.Visible = style != SignalPlotStyle.Line;
        }

        /// <summary>
        /// The signal's Y range; an empty one falls back to the database minimum and maximum, and
        /// then to one unit above the minimum.
        /// </summary>
        public static void SetYAxisRange(PlotYAxis axis, DBCSignal signal)
        {
            double min = signal.YAxisMinimumValue;
            double max = signal.YAxisMaximumValue;

            if (max <= min)
            {
                min = signal.dMinimum;
                max = signal.dMaximum;
            }

            if (max <= min)
            {
                max = min + 1;
            }

            axis.Min = min;
            axis.Span = max - min;
        }
    }
}
