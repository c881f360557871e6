// Stand-in for ScottPlot 4's Windows Forms control (see Plot.cs). It draws the Plot, tracks the
// mouse for GetMouseCoordinates, lets the left button drag the nearer edge of a DragEnabled span
// and raises RightClicked. No built-in pan or zoom. It takes the focus when the pointer enters it,
// so that the wheel over it reaches it under Mono too.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ScottPlot.Plottable;

namespace ScottPlot
{
    public class Configuration
    {
        public bool LockVerticalAxis, LockHorizontalAxis;
    }

    public class FormsPlot : UserControl
    {
        public Plot Plot { get; } = new Plot();
        public Configuration Configuration { get; } = new Configuration();
        public event EventHandler RightClicked;
        Point mouse;
        HSpan dragSpan;
        bool dragFirstEdge;

        public FormsPlot()
        {
            DoubleBuffered = true;
            RightClicked += DefaultRightClickEvent;
        }

        // The default right-click action fits the Y axis to the data.
        public void DefaultRightClickEvent(object sender, EventArgs e)
        {
            Plot.AxisAutoY();
            Refresh(false, false);
        }

        public (double x, double y) GetMouseCoordinates() { return (Plot.GetCoordinateX(mouse.X), Plot.GetCoordinateY(mouse.Y)); }

        public void Refresh(bool lowQuality, bool skipIfCurrentlyRendering) { Invalidate(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            Plot.width = Math.Max(1, Width);
            Plot.height = Math.Max(1, Height);
            Plot.Render(e.Graphics);
        }

        protected override void OnResize(EventArgs e)
        {
            Plot.width = Math.Max(1, Width);
            Plot.height = Math.Max(1, Height);
            Invalidate();
            base.OnResize(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            Focus();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            mouse = e.Location;
            if (e.Button == MouseButtons.Left)
            {
                dragSpan = Plot.Items<HSpan>().LastOrDefault(s => s.IsVisible && s.DragEnabled);
                if (dragSpan != null)
                    dragFirstEdge = Math.Abs(Plot.GetPixelX(dragSpan.X1) - e.X) <= Math.Abs(Plot.GetPixelX(dragSpan.X2) - e.X);
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            mouse = e.Location;
            if (dragSpan != null)
            {
                if (dragFirstEdge) dragSpan.X1 = Plot.GetCoordinateX(e.X);
                else dragSpan.X2 = Plot.GetCoordinateX(e.X);
                dragSpan.OnDragged();
                Invalidate();
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            mouse = e.Location;
            dragSpan = null;
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Right) RightClicked?.Invoke(this, e);
        }
    }
}
