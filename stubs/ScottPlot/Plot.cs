// Stand-in for the ScottPlot 4 plotting library (ScottPlot 4 is not served here; ScottPlot 5 has
// another API). Only the members Wid_Chart calls: it keeps the plot's state, computes what callers
// read back (limits, coordinates, nearest points, data ranges) and draws plainly with System.Drawing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using ScottPlot.Plottable;

namespace ScottPlot
{
    public enum LineStyle { None, Solid, Dash, Dot }
    public enum MarkerShape { none, filledCircle }

    public struct Pixel
    {
        public float X, Y;
        public Pixel(float x, float y) { X = x; Y = y; }
    }

    public struct AxisLimits
    {
        public double XMin, XMax, YMin, YMax;
    }

    public class Plot
    {
        readonly List<PlottableBase> plottables = new List<PlottableBase>();
        readonly Renderable.Legend legend = new Renderable.Legend();
        public Axis XAxis { get; } = new Axis();
        public Axis YAxis { get; } = new Axis();
        double xMin = -10, xMax = 10, yMin = -10, yMax = 10;
        Color figureBackground = Color.White, dataBackground = Color.White;
        internal int width = 800, height = 600;
        const int padLeft = 70, padRight = 10, padTop = 10, padBottom = 40;

        public int Height => height;
        public int Width => width;
        internal RectangleF DataRect => new RectangleF(padLeft, padTop, Math.Max(1, width - padLeft - padRight), Math.Max(1, height - padTop - padBottom));

        public void Clear() { plottables.Clear(); }

        T Add<T>(T p) where T : PlottableBase { plottables.Add(p); return p; }
        public SignalPlot AddSignal(double[] ys, double sampleRate = 1) { return Add(new SignalPlot(ys, sampleRate)); }
        public Crosshair AddCrosshair(double x, double y) { return Add(new Crosshair { X = x, Y = y }); }
        public HSpan AddHorizontalSpan(double x1, double x2) { return Add(new HSpan { X1 = x1, X2 = x2 }); }
        public Annotation AddAnnotation(string label, double x, double y) { return Add(new Annotation { Label = label, X = x, Y = y }); }
        /// <summary>
        /// The width argument is ignored in this stub, so the line is always one pixel wide;
        /// ScottPlot 4 uses it as the line's width.
        /// </summary>
        public VLine AddVerticalLine(double x, Color? color = null, float width = 1, LineStyle lineStyle = LineStyle.Solid)
        {
            return Add(new VLine { X = x, Color = color ?? Color.Black, LineStyle = lineStyle });
        }
        /// <summary>
        /// This only returns the legend, which starts out visible here; in ScottPlot 4 the legend
        /// starts hidden and calling Legend() shows it.
        /// </summary>
        public Renderable.Legend Legend() { return legend; }
        internal IEnumerable<T> Items<T>() { return plottables.OfType<T>(); }

        public AxisLimits GetAxisLimits() { return new AxisLimits { XMin = xMin, XMax = xMax, YMin = yMin, YMax = yMax }; }
        public void SetAxisLimits(double? xMin = null, double? xMax = null, double? yMin = null, double? yMax = null)
        {
            this.xMin = xMin ?? this.xMin; this.xMax = xMax ?? this.xMax;
            this.yMin = yMin ?? this.yMin; this.yMax = yMax ?? this.yMax;
        }
        public void SetAxisLimitsX(double xMin, double xMax) { SetAxisLimits(xMin, xMax); }
        public void SetAxisLimitsY(double yMin, double yMax) { SetAxisLimits(null, null, yMin, yMax); }

        // Fits Y to the points the signals render inside the X range, with a 10 % margin.
        public void AxisAutoY()
        {
            double lo = double.MaxValue, hi = double.MinValue;
            foreach (SignalPlot s in Items<SignalPlot>().Where(s => s.IsVisible))
            {
                (double a, double b) = s.GetYDataRange(xMin, xMax);
                if (a > b) continue;
                lo = Math.Min(lo, a * s.ScaleY + s.OffsetY);
                hi = Math.Max(hi, b * s.ScaleY + s.OffsetY);
            }
            if (lo > hi) return;
            double margin = hi > lo ? (hi - lo) * 0.1 : Math.Max(Math.Abs(hi) * 0.1, 1);
            SetAxisLimitsY(lo - margin, hi + margin);
        }

        public double GetCoordinateX(float pixelX) { RectangleF r = DataRect; return xMin + (pixelX - r.Left) / r.Width * (xMax - xMin); }
        public double GetCoordinateY(float pixelY) { RectangleF r = DataRect; return yMax - (pixelY - r.Top) / r.Height * (yMax - yMin); }
        /// <summary>
        /// These are internal in this stub and clamp to ±1e6, with NaN giving 0. For example, with
        /// xMin equal to xMax, an x above xMin gives 1e6 and an x equal to xMin gives 0. ScottPlot
        /// 4 offers GetPixelX and GetPixelY publicly and does not clamp.
        /// </summary>
        internal float GetPixelX(double x) { RectangleF r = DataRect; return Clamp(r.Left + (x - xMin) / (xMax - xMin) * r.Width); }
        internal float GetPixelY(double y) { RectangleF r = DataRect; return Clamp(r.Top + (yMax - y) / (yMax - yMin) * r.Height); }
        static float Clamp(double v) { return (float)Math.Max(-1e6, Math.Min(1e6, double.IsNaN(v) ? 0 : v)); }

        public void Style(Color? figureBackground = null, Color? dataBackground = null)
        {
            this.figureBackground = figureBackground ?? this.figureBackground;
            this.dataBackground = dataBackground ?? this.dataBackground;
        }

        /// <summary>
        /// This stub always writes PNG, whatever the extension of path; ScottPlot 4 chooses the
        /// image format from the extension.
        /// </summary>
        public void SaveFig(string path)
        {
            using (Bitmap bmp = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(bmp)) Render(g);
                bmp.Save(path, ImageFormat.Png);
            }
        }

        internal void Render(Graphics g)
        {
            RectangleF r = DataRect;
            g.Clear(figureBackground);
            using (Brush b = new SolidBrush(dataBackground)) g.FillRectangle(b, r);
            using (Font font = new Font(FontFamily.GenericSansSerif, 8))
            {
                foreach ((double pos, string text) in XAxis.Ticks(xMin, xMax))
                {
                    float px = GetPixelX(pos);
                    using (Pen p = new Pen(XAxis.gridColor)) g.DrawLine(p, px, r.Top, px, r.Bottom);
                    using (Brush b = new SolidBrush(XAxis.color)) g.DrawString(text, font, b, px - 20, r.Bottom + 4);
                }
                foreach ((double pos, string text) in YAxis.Ticks(yMin, yMax))
                {
                    float py = GetPixelY(pos);
                    using (Pen p = new Pen(YAxis.gridColor)) g.DrawLine(p, r.Left, py, r.Right, py);
                    using (Brush b = new SolidBrush(YAxis.color)) g.DrawString(text, font, b, 2, py - 6);
                }
                using (Pen p = new Pen(XAxis.color)) g.DrawLine(p, r.Left, r.Bottom, r.Right, r.Bottom);
                using (Pen p = new Pen(YAxis.color)) g.DrawLine(p, r.Left, r.Top, r.Left, r.Bottom);
                // Here the Y label is drawn level at the lower left corner, while ScottPlot 4
                // draws it rotated along the left edge of the data area.
                using (Brush b = new SolidBrush(YAxis.labelColor ?? YAxis.color)) g.DrawString(YAxis.label, font, b, 2, r.Bottom + 20);
                GraphicsState state = g.Save();
                g.SetClip(r);
                foreach (PlottableBase p in plottables.Where(p => p.IsVisible)) p.Render(g, this, font);
                if (legend.IsVisible) legend.Render(g, this, font);
                g.Restore(state);
            }
        }
    }

    public class Axis
    {
        internal System.Drawing.Color gridColor = System.Drawing.Color.LightGray, color = System.Drawing.Color.Black;
        internal System.Drawing.Color? labelColor;
        internal string label = "";
        bool dateTime;
        double spacingDays;
        double[] manualPositions;
        string[] manualLabels;

        public void DateTimeFormat(bool enable) { dateTime = enable; }
        public void ManualTickSpacing(double spacing, ScottPlot.Ticks.DateTimeUnit unit)
        {
            spacingDays = spacing * (unit == ScottPlot.Ticks.DateTimeUnit.Second ? 1.0 / 86400 : unit == ScottPlot.Ticks.DateTimeUnit.Minute ? 1.0 / 1440 : unit == ScottPlot.Ticks.DateTimeUnit.Hour ? 1.0 / 24 : 1);
        }
        public void ManualTickPositions(double[] positions, string[] labels) { manualPositions = positions; manualLabels = labels; }
        public void AutomaticTickPositions() { manualPositions = null; manualLabels = null; }
        public void MajorGrid(System.Drawing.Color? color = null) { gridColor = color ?? gridColor; }
        public void Color(System.Drawing.Color color) { this.color = color; }
        public void Label(string label, System.Drawing.Color? color = null) { this.label = label ?? ""; labelColor = color; }

        // Manual positions inside the range, else about five round steps (or the manual spacing).
        internal IEnumerable<(double, string)> Ticks(double min, double max)
        {
            if (manualPositions != null)
            {
                for (int i = 0; i < manualPositions.Length && i < manualLabels.Length; i++)
                    if (manualPositions[i] >= min && manualPositions[i] <= max) yield return (manualPositions[i], manualLabels[i]);
                yield break;
            }
            if (!(max > min)) yield break;
            double step = dateTime && spacingDays > 0 ? spacingDays : RoundStep((max - min) / 5);
            while ((max - min) / step > 20) step *= 2;
            for (double v = Math.Ceiling(min / step) * step; v <= max; v += step)
                yield return (v, dateTime ? DateTime.FromOADate(v).ToString("HH:mm:ss") : Math.Round(v, 10).ToString("G6"));
        }
        static double RoundStep(double raw)
        {
            double mag = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double f = raw / mag;
            return (f < 1.5 ? 1 : f < 3.5 ? 2 : f < 7.5 ? 5 : 10) * mag;
        }
    }
}

namespace ScottPlot.Ticks
{
    public enum DateTimeUnit { Second, Minute, Hour, Day }
}

namespace ScottPlot
{
    // A class, not a namespace, so that "Renderable.Legend" resolves through "using ScottPlot;".
    public static class Renderable
    {
        public class Legend
        {
            public bool IsVisible = true;
            internal void Render(Graphics g, Plot plot, Font font)
            {
                float y = plot.DataRect.Top + 4;
                foreach (SignalPlot s in plot.Items<SignalPlot>().Where(s => s.IsVisible && !string.IsNullOrEmpty(s.Label)))
                {
                    using (Brush b = new SolidBrush(s.Color)) g.DrawString(s.Label, font, b, plot.DataRect.Right - 110, y);
                    y += 14;
                }
            }
        }
    }
}
