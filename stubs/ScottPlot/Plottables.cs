// Stand-in for ScottPlot 4's plottables (see Plot.cs): signal, crosshair, span, annotation, line.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ScottPlot.Plottable
{
    public abstract class PlottableBase
    {
        public bool IsVisible = true;
        internal abstract void Render(Graphics g, Plot plot, Font font);
    }

    // Evenly spaced values: point i sits at OffsetX + i / SampleRate, at Y value * ScaleY + OffsetY.
    public class SignalPlot : PlottableBase
    {
        public readonly double[] Ys;
        public double SampleRate;
        public double OffsetX, OffsetY, ScaleY = 1;
        public int MinRenderIndex, MaxRenderIndex;
        public Color Color = Color.Blue;
        public bool Smooth;
        public LineStyle LineStyle = LineStyle.Solid;
        public MarkerShape MarkerShape = MarkerShape.none;
        public double LineWidth = 1;
        public string Label;

        public SignalPlot(double[] ys, double sampleRate)
        {
            Ys = ys;
            SampleRate = sampleRate;
            MaxRenderIndex = ys.Length - 1;
        }

        int Last => Math.Min(MaxRenderIndex, Ys.Length - 1);
        int First => Math.Max(0, MinRenderIndex);
        int IndexAt(double x) { return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, Math.Round((x - OffsetX) * SampleRate))); }
        double XAt(int i) { return OffsetX + i / SampleRate; }

        public (double x, double y, int index) GetPointNearestX(double x)
        {
            int i = Math.Max(First, Math.Min(Last, IndexAt(x)));
            return (XAt(i), Ys[i] * ScaleY + OffsetY, i);
        }

        // Lowest and highest value among the rendered points between xMin and xMax.
        public (double yMin, double yMax) GetYDataRange(double xMin, double xMax)
        {
            double lo = double.MaxValue, hi = double.MinValue;
            for (int i = Math.Max(First, IndexAt(xMin)); i <= Math.Min(Last, IndexAt(xMax)); i++)
            {
                lo = Math.Min(lo, Ys[i]);
                hi = Math.Max(hi, Ys[i]);
            }
            return (lo, hi);
        }

        /// <summary>
        /// Only a solid polyline in Color and LineWidth is drawn, and LineStyle and MarkerShape are
        /// ignored in this stub; ScottPlot 4 uses them to draw dashed or dotted lines, no line for
        /// None, and markers.
        /// </summary>
        internal override void Render(Graphics g, Plot plot, Font font)
        {
            AxisLimits lim = plot.GetAxisLimits();
            int from = Math.Max(First, IndexAt(lim.XMin) - 1), to = Math.Min(Last, IndexAt(lim.XMax) + 1);
            List<PointF> points = new List<PointF>();
            for (int i = from; i <= to; i++)
                points.Add(new PointF(plot.GetPixelX(XAt(i)), plot.GetPixelY(Ys[i] * ScaleY + OffsetY)));
            using (Pen pen = new Pen(Color, (float)LineWidth))
            {
                if (points.Count > 1) g.DrawLines(pen, points.ToArray());
                else if (points.Count == 1) g.DrawRectangle(pen, points[0].X, points[0].Y, 1, 1);
            }
        }
    }

    public class HLine
    {
        public bool IsVisible = true;
    }

    public class Crosshair : PlottableBase
    {
        public double X, Y;
        public bool IsVisibleY = true;
        public HLine HorizontalLine = new HLine();
        public bool IsDateTimeX;
        public string StringFormatX = "F2";

        internal override void Render(Graphics g, Plot plot, Font font)
        {
            RectangleF r = plot.DataRect;
            float px = plot.GetPixelX(X), py = plot.GetPixelY(Y);
            g.DrawLine(Pens.Red, px, r.Top, px, r.Bottom);
            if (HorizontalLine.IsVisible && IsVisibleY) g.DrawLine(Pens.Red, r.Left, py, r.Right, py);
            string text = IsDateTimeX ? DateTime.FromOADate(X).ToString(StringFormatX) : X.ToString(StringFormatX);
            g.DrawString(text, font, Brushes.Red, px + 2, r.Bottom - 14);
        }
    }

    // A vertical band between X1 and X2; FormsPlot drags its nearer edge and raises Dragged.
    public class HSpan : PlottableBase
    {
        public double X1, X2;
        public bool DragEnabled;
        public event EventHandler Dragged;
        internal void OnDragged() { Dragged?.Invoke(this, EventArgs.Empty); }

        internal override void Render(Graphics g, Plot plot, Font font)
        {
            RectangleF r = plot.DataRect;
            float a = plot.GetPixelX(Math.Min(X1, X2)), b = plot.GetPixelX(Math.Max(X1, X2));
            using (Brush br = new SolidBrush(Color.FromArgb(50, Color.Blue))) g.FillRectangle(br, a, r.Top, b - a, r.Height);
        }
    }

    public class Annotation : PlottableBase
    {
        public string Label;
        public double X, Y;

        /// <summary>
        /// Here X and Y are taken as data coordinates, and the box is kept at least 100 px from the
        /// right and 80 px from the bottom of the data area; ScottPlot 4 places an annotation by
        /// pixel offsets from a corner of the data area, not by data coordinates.
        /// </summary>
        internal override void Render(Graphics g, Plot plot, Font font)
        {
            RectangleF r = plot.DataRect;
            float px = Math.Max(r.Left, Math.Min(r.Right - 100, plot.GetPixelX(X))) + 4;
            float py = Math.Max(r.Top, Math.Min(r.Bottom - 80, plot.GetPixelY(Y))) + 4;
            SizeF size = g.MeasureString(Label ?? "", font);
            g.FillRectangle(Brushes.LightYellow, px, py, size.Width, size.Height);
            g.DrawString(Label ?? "", font, Brushes.Black, px, py);
        }
    }

    public class VLine : PlottableBase
    {
        public double X;
        public Color Color = Color.Black;
        public LineStyle LineStyle = LineStyle.Solid;
        public bool DragEnabled;

        /// <summary>
        /// LineStyle is ignored and the line is always one pixel wide, and DragEnabled has no
        /// effect because FormsPlot drags only HSpan; ScottPlot 4 draws dashed or dotted lines and
        /// lets a drag-enabled line be moved.
        /// </summary>
        internal override void Render(Graphics g, Plot plot, Font font)
        {
            float px = plot.GetPixelX(X);
            using (Pen pen = new Pen(Color)) g.DrawLine(pen, px, plot.DataRect.Top, px, plot.DataRect.Bottom);
        }
    }
}
