using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FT8101Debugger
{
    /// <summary>
    /// Line chart of DataSource inside Padding: dashed grid, axes with tick and unit texts, and
    /// the polyline. Both axes run from 0 (or the smallest value, if negative) to the largest value.
    /// </summary>
    public class DrawPolyLine : Control
    {
        public PointCollection DataSource { get; set; }
        public string XUnit { get; set; }
        public string YUnit { get; set; }
        public Pen PolyPen { get; set; }
        public Pen DashPen { get; set; }
        public Pen AxisPen { get; set; }
        public Brush TextColor { get; set; }

        public DrawPolyLine()
        {
            // Room for the tick texts left of and below the axes; callers may set their own.
            Padding = new Thickness(50, 10, 20, 20);
            // Without a template the control measures 0 by 0, so both sizes need a minimum.
            MinWidth = 300;
            MinHeight = 200;
        }

        /// <summary>
        /// On-screen positions of the DataSource points, same count and order, in this control's
        /// coordinates.
        /// </summary>
        public PointCollection GetCurvePoints()
        {
            Rect area = PlotArea();
            double xMin, xMax, yMin, yMax;
            GetRange(out xMin, out xMax, out yMin, out yMax);
            PointCollection pts = new PointCollection();
            if (DataSource == null)
                return pts;
            foreach (Point p in DataSource)
                pts.Add(new Point(area.Left + (p.X - xMin) / (xMax - xMin) * area.Width,
                                  area.Bottom - (p.Y - yMin) / (yMax - yMin) * area.Height));
            return pts;
        }

        protected override void OnRender(DrawingContext dc)
        {
            // A filled background lets the host's mouse handler see the pointer over the whole chart.
            dc.DrawRectangle(Background ?? Brushes.Transparent, null, new Rect(0, 0, ActualWidth, ActualHeight));
            Rect area = PlotArea();
            double xMin, xMax, yMin, yMax;
            GetRange(out xMin, out xMax, out yMin, out yMax);
            int n = DrawingConstants.Columms;

            for (int i = 0; i <= n; i++)
            {
                // Whole pixel plus half the pen keeps the 1 px lines sharp.
                double x = Math.Round(area.Left + area.Width * i / n) + DrawingConstants.HalfOfPenThickness;
                double y = Math.Round(area.Bottom - area.Height * i / n) + DrawingConstants.HalfOfPenThickness;
                if (i > 0)
                {
                    dc.DrawLine(DashPen, new Point(x, area.Top), new Point(x, area.Bottom));
                    dc.DrawLine(DashPen, new Point(area.Left, y), new Point(area.Right, y));
                }
                DrawText(dc, (xMin + (xMax - xMin) * i / n).ToString("0.#"), new Point(x, area.Bottom + 2), 0.5, 0);
                DrawText(dc, (yMin + (yMax - yMin) * i / n).ToString("0.#"), new Point(area.Left - 4, y), 1, 0.5);
            }

            double left = Math.Round(area.Left) + DrawingConstants.HalfOfPenThickness;
            double bottom = Math.Round(area.Bottom) + DrawingConstants.HalfOfPenThickness;
            dc.DrawLine(AxisPen, new Point(left, bottom), new Point(area.Right, bottom));
            dc.DrawLine(AxisPen, new Point(left, bottom), new Point(left, area.Top));
            DrawText(dc, XUnit, new Point(area.Right - 2, area.Bottom - 2), 1, 1);
            DrawText(dc, YUnit, new Point(area.Left + 4, area.Top + 2), 0, 0);

            DrawPoints(dc, PolyPen, GetCurvePoints());
        }

        // Draws the open polyline through the points; NormalDrawingElement8215ClsLp uses it too.
        internal static void DrawPoints(DrawingContext dc, Pen pen, PointCollection pts)
        {
            if (pts.Count > 1)
            {
                StreamGeometry line = new StreamGeometry();
                using (StreamGeometryContext ctx = line.Open())
                {
                    ctx.BeginFigure(pts[0], false, false);
                    pts.RemoveAt(0);
                    ctx.PolyLineTo(pts, true, true);
                }
                dc.DrawGeometry(null, pen, line);
            }
        }

        private Rect PlotArea()
        {
            return new Rect(Padding.Left, Padding.Top,
                            Math.Max(0, ActualWidth - Padding.Left - Padding.Right),
                            Math.Max(0, ActualHeight - Padding.Top - Padding.Bottom));
        }

        // Axis ranges: from 0 (or below, for negative values) to the largest value; never empty.
        private void GetRange(out double xMin, out double xMax, out double yMin, out double yMax)
        {
            xMin = xMax = yMin = yMax = 0;
            if (DataSource != null)
            {
                foreach (Point p in DataSource)
                {
                    xMin = Math.Min(xMin, p.X);
                    xMax = Math.Max(xMax, p.X);
                    yMin = Math.Min(yMin, p.Y);
                    yMax = Math.Max(yMax, p.Y);
                }
            }
            if (xMax == xMin)
                xMax = xMin + 1;
            if (yMax == yMin)
                yMax = yMin + 1;
        }

        // Draws text at 'at', shifted by alignX/alignY times its width/height (0 left/top, 1 right/bottom).
        private void DrawText(DrawingContext dc, string text, Point at, double alignX, double alignY)
        {
            FormattedText ft = new FormattedText(text ?? "", CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface(FontFamily, FontStyle, FontWeight, FontStretch), FontSize, TextColor,
                VisualTreeHelper.GetDpi(this).PixelsPerDip);
            dc.DrawText(ft, new Point(at.X - ft.Width * alignX, at.Y - ft.Height * alignY));
        }
    }
}

namespace ctrlsLib
{
    // The same chart under the name MainWindow.SpeedInputsAndReadRegister.cs uses.
    public class DrawPolyLine : FT8101Debugger.DrawPolyLine { }
}
