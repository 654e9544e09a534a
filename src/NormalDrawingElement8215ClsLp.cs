using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FT8101Debugger
{
    /// <summary>
    /// Control-mode curve of gridCLCurve: output (Y) over input duty (X, 0..100). The caller
    /// fills the tables after adding the element, so everything is read in OnRender. The plot
    /// bounds are the pixels gridCLCurve_MouseMove (MainWindow.SpeedInputsAndReadRegister.cs) reads back.
    /// </summary>
    public class NormalDrawingElement8215ClsLp : FrameworkElement
    {
        // Curve points: duty in % of the input, and the output of the control mode.
        public float[] m_fTableCurveDuty = new float[8];
        public float[] m_fTableCurvesRPM = new float[8];
        // Stop-table values; fStopVLowVRangeMax is the top of the Y axis.
        public ushort wStopVLow;
        public ushort wStopVRange;
        public ushort wStopVLowVRange;
        public float fStopSminDutyHyster;
        public float fStopVLowVRangeMax;

        private uint m_uCurveEnSpd;
        private uint m_uPwmX98En;
        private uint m_uPwmRevEn;
        private float m_fXMax;
        private float m_fXMax98;
        private uint m_uPwmOffDis;
        private uint m_uControlMode;
        private int m_nSpdCtrlMd;
        private float m_flY;
        private int m_nPointCount;
        private byte m_byYMaxSel;

        private static readonly Pen AxisPen = MakePen(Brushes.Black, null);
        private static readonly Pen GridPen = MakePen(Brushes.LightGray, DashStyles.Dash);
        private static readonly Pen MarkPen = MakePen(Brushes.Red, DashStyles.Dash);
        private static readonly Pen CurvePen = MakePen(Brushes.Blue, null);

        public NormalDrawingElement8215ClsLp()
        {
            // Fixed pixel geometry, placed at the grid's origin across both of its columns.
            Width = 450;
            Height = 310;
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Top;
            Grid.SetColumnSpan(this, 2);
        }

        public void SetCtrlCurveParam(uint curveEnSpd, uint pwmX98En, uint pwmRevEn, float fXMax, float fXMax98)
        {
            m_uCurveEnSpd = curveEnSpd;
            m_uPwmX98En = pwmX98En;
            m_uPwmRevEn = pwmRevEn;
            m_fXMax = fXMax;
            m_fXMax98 = fXMax98;
        }

        public void InitEfuseBuffer(uint pwmOffDis, uint controlMode, int spdCtrlMd)
        {
            m_uPwmOffDis = pwmOffDis;
            m_uControlMode = controlMode;
            m_nSpdCtrlMd = spdCtrlMd;
        }

        // Maximum output of the curve (the value in textBox_MaxSpeed), marked by a dashed line.
        public void SetFlY(float targetSpeed)
        {
            m_flY = targetSpeed;
        }

        public void SetPointCount(int n)
        {
            m_nPointCount = n;
        }

        public void SetYMaxSel(byte sel)
        {
            m_byYMaxSel = sel;
        }

        protected override void OnRender(DrawingContext dc)
        {
            // A filled background lets gridCLCurve_MouseMove see the pointer anywhere on the plot.
            dc.DrawRectangle(Brushes.Transparent, null, new Rect(0, 0, ActualWidth, ActualHeight));

            // Modes 0 and 1 span x 35 (40) .. 435 (MainWindow.flXMax) and y 20 (flYMax) .. 287;
            // power and speed span x 50 .. 433 and y 35 .. 193.
            double left = m_uControlMode == 0 ? 35 : (m_uControlMode == 1 ? 40 : 50);
            double right = m_uControlMode <= 1 ? 435 : 433;
            double top = m_uControlMode <= 1 ? 20 : 35;
            double bottom = m_uControlMode <= 1 ? 287 : 193;
            double half = DrawingConstants.HalfOfPenThickness;
            int cols = DrawingConstants.Columms;
            int rows = 5;

            // The read-out shows volts (0 .. 4.5 * 10 / 7) in modes 0 and 1 with speed control mode 0.
            bool bVolt = m_uControlMode <= 1 && m_nSpdCtrlMd == 0;
            for (int i = 0; i <= cols; i++)
            {
                double x = Math.Round(left + (right - left) * i / cols) + half;
                if (i > 0)
                    dc.DrawLine(GridPen, new Point(x, top), new Point(x, bottom));
                double val = bVolt ? 45.0 / 7 * i / cols : 100.0 * i / cols;
                DrawText(dc, val.ToString("0.##"), new Point(x, bottom + 2), 0.5, 0);
            }
            for (int i = 0; i <= rows; i++)
            {
                double y = Math.Round(bottom - (bottom - top) * i / rows) + half;
                if (i > 0)
                    dc.DrawLine(GridPen, new Point(left, y), new Point(right, y));
                DrawText(dc, (fStopVLowVRangeMax * i / rows).ToString("0.##"), new Point(left - 3, y), 1, 0.5);
            }
            dc.DrawLine(AxisPen, new Point(left + half, bottom + half), new Point(right, bottom + half));
            dc.DrawLine(AxisPen, new Point(left + half, bottom + half), new Point(left + half, top));

            string yUnit = m_uControlMode == 0 ? "%" : (m_uControlMode == 1 ? "A" : (m_uControlMode == 3 ? "W" : "RPM"));
            string xUnit = m_nSpdCtrlMd == 3 ? "CLOCK" : (bVolt ? "V" : "%");
            DrawText(dc, xUnit, new Point(right - 2, bottom - 2), 1, 1);
            DrawText(dc, yUnit, new Point(left + 4, top + 2), 0, 0);
            if (m_uCurveEnSpd == 1 && m_uControlMode != 0)
                DrawText(dc, "YMAX_SEL: " + m_byYMaxSel, new Point(left + 40, top + 2), 0, 0);

            // Nothing is plotted until the caller has set the axis top.
            if (fStopVLowVRangeMax <= 0)
                return;

            // XMax and, with the 98% option, 98 % on the duty axis; mirrored when the PWM is inverted.
            DrawMark(dc, m_uPwmRevEn == 0 ? m_fXMax : 100 - m_fXMax, "XMax", left, right, top, bottom);
            if (m_uPwmX98En != 0)
                DrawMark(dc, m_uPwmRevEn == 0 ? m_fXMax98 : 100 - m_fXMax98, "98%", left, right, top, bottom);

            double yMax = Math.Round(bottom - m_flY / fStopVLowVRangeMax * (bottom - top)) + half;
            dc.DrawLine(MarkPen, new Point(left, yMax), new Point(right, yMax));
            DrawText(dc, m_flY.ToString("0.###"), new Point(right - 2, yMax - 1), 1, 1);

            // Points the caller wrote: mode 0 has 5 (4 with PWM off disabled), the other modes 6
            // plus one for PWM off enabled; the 98% option adds one. SetPointCount overrides this.
            int nCount = m_nPointCount;
            if (nCount == 0)
            {
                if (m_uControlMode == 0)
                    nCount = (m_uPwmOffDis == 0 ? 5 : 4) + (m_uPwmX98En != 0 ? 1 : 0);
                else
                    nCount = 6 + (m_uPwmOffDis != 1 ? 1 : 0) + (m_uPwmX98En == 1 ? 1 : 0);
            }
            nCount = Math.Min(nCount, m_fTableCurveDuty.Length);

            PointCollection pts = new PointCollection();
            for (int i = 0; i < nCount; i++)
                pts.Add(new Point(left + m_fTableCurveDuty[i] / 100.0 * (right - left),
                                  bottom - m_fTableCurvesRPM[i] / fStopVLowVRangeMax * (bottom - top)));
            DrawPolyLine.DrawPoints(dc, CurvePen, pts);
        }

        private void DrawMark(DrawingContext dc, double duty, string text, double left, double right, double top, double bottom)
        {
            double x = Math.Round(left + duty / 100.0 * (right - left)) + DrawingConstants.HalfOfPenThickness;
            dc.DrawLine(MarkPen, new Point(x, top), new Point(x, bottom));
            DrawText(dc, text, new Point(x + 2, top + 16), 0, 0);
        }

        // Draws text at 'at', shifted by alignX/alignY times its width/height (0 left/top, 1 right/bottom).
        private void DrawText(DrawingContext dc, string text, Point at, double alignX, double alignY)
        {
            FormattedText ft = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), 11, Brushes.Black, VisualTreeHelper.GetDpi(this).PixelsPerDip);
            dc.DrawText(ft, new Point(at.X - ft.Width * alignX, at.Y - ft.Height * alignY));
        }

        private static Pen MakePen(Brush brush, DashStyle dash)
        {
            Pen pen = new Pen(brush, DrawingConstants.PenThickness);
            if (dash != null)
                pen.DashStyle = dash;
            pen.Freeze();
            return pen;
        }
    }
}
